/*
 * Holds a fare class's change, refund and cancellation conditions as bindable flags paired with
 * display texts. It has two separate groups of flags. The *Allowed and *Apply flags say whether
 * something is permitted or charged. The Show* flags say whether a view should present that
 * section. Nothing in the class derives one group from the other, and NoRules does not clear or
 * override the rest. Whoever fills it must set every related flag. Every value starts false or
 * empty, and each setter notifies bindings only when the value changes.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class ClassRules : BindableBase
    {
        /// <summary>
        /// NoRules is stored alone. Setting it true leaves the other flags and texts unchanged.
        /// </summary>
        private bool _noRules = false;

        /// <summary>
        /// Each permission flag is paired with a text field below it. The flag and the text are set
        /// separately, so a true flag can sit beside an empty text.
        /// </summary>
        private bool _refundAllowed = false;
        private string _refundText = "";

        private bool _revalidationAllowed = false;
        private string _revalidationText = "";

        private bool _cancellationAllowed = false;
        private string _cancellationText = "";

        /// <summary>
        /// ChangeItineraryAllowed is the only permission here with no text field and no Show* flag
        /// of its own.
        /// </summary>
        private bool _changeItineraryAllowed = false;

        private bool _cancelPenaltyFeeApply = false;
        private string _cancelPenaltyFeeText = "";

        private bool _changePenaltyFeeApply = false;
        private string _changePenaltyFeeText = "";

        /// <summary>
        /// The Show* flags only control display. For example, ShowRefund can be true while
        /// RefundAllowed is false, to show that a refund is not allowed.
        /// </summary>
        private bool _showCancellation = false;
        private bool _showRefund = false;
        private bool _showRevalidation = false;
        private bool _showCancellationPenalty = false;
        private bool _showChangePenalty = false;

        public bool NoRules
        {
            get => _noRules;
            set => SetProperty(ref _noRules, value);
        }

        public bool RefundAllowed
        {
            get => _refundAllowed;
            set => SetProperty(ref _refundAllowed, value);
        }

        public string RefundText
        {
            get => _refundText;
            set => SetProperty(ref _refundText, value);
        }

        public bool RevalidationAllowed
        {
            get => _revalidationAllowed;
            set => SetProperty(ref _revalidationAllowed, value);
        }

        public string RevalidationText
        {
            get => _revalidationText;
            set => SetProperty(ref _revalidationText, value);
        }

        public bool CancellationAllowed
        {
            get => _cancellationAllowed;
            set => SetProperty(ref _cancellationAllowed, value);
        }

        public string CancellationText
        {
            get => _cancellationText;
            set => SetProperty(ref _cancellationText, value);
        }

        public bool ChangeItineraryAllowed
        {
            get => _changeItineraryAllowed;
            set => SetProperty(ref _changeItineraryAllowed, value);
        }

        public bool CancelPenaltyFeeApply
        {
            get => _cancelPenaltyFeeApply;
            set => SetProperty(ref _cancelPenaltyFeeApply, value);
        }

        public string CancelPenaltyFeeText
        {
            get => _cancelPenaltyFeeText;
            set => SetProperty(ref _cancelPenaltyFeeText, value);
        }

        public bool ChangePenaltyFeeApply
        {
            get => _changePenaltyFeeApply;
            set => SetProperty(ref _changePenaltyFeeApply, value);
        }

        public string ChangePenaltyFeeText
        {
            get => _changePenaltyFeeText;
            set => SetProperty(ref _changePenaltyFeeText, value);
        }

        public bool ShowCancellation
        {
            get => _showCancellation;
            set => SetProperty(ref _showCancellation, value);
        }

        public bool ShowRefund
        {
            get => _showRefund;
            set => SetProperty(ref _showRefund, value);
        }

        public bool ShowRevalidation
        {
            get => _showRevalidation;
            set => SetProperty(ref _showRevalidation, value);
        }

        public bool ShowCancellationPenalty
        {
            get => _showCancellationPenalty;
            set => SetProperty(ref _showCancellationPenalty, value);
        }

        public bool ShowChangePenalty
        {
            get => _showChangePenalty;
            set => SetProperty(ref _showChangePenalty, value);
        }
    }
}
