/*
 * Bindable set of expense feature switches plus a day limit for late claims. Every flag starts
 * false and the day limit at 0, and each setter raises PropertyChanged only when the value
 * actually changes.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Permissions
{
    public class ExpensePermissions : BindableBase
    {
        private bool _isCreditCardReconEnabled = false;
        private bool _isExpenseClaimsEnabled = false;
        private bool _isGeneralExpenseClaimEnabled = false;
        private bool _isAllowanceClaimEnabled = false;
        private bool _isAdvanceClaimEnabled = false;
        private bool _isForexClaimEnabled = false;
        private bool _isLateClaimFlowEnabled = false;
        private bool _isNoReceiptFlowEnabled = false;
        /// <summary>
        /// Late-claim day allowance; starts at 0 and the setter accepts any int, negative included,
        /// with no range check.
        /// </summary>
        private int _lateClaimAmountOfDaysAllowed = 0;

        /// <summary>
        /// IsLateClaimFlowEnabled and LateClaimAmountOfDaysAllowed are stored independently:
        /// turning the flow on leaves the allowance at whatever it was, 0 on a new instance, so
        /// both need setting.
        /// </summary>
        public bool IsLateClaimFlowEnabled
        {
            get => _isLateClaimFlowEnabled;
            set => SetProperty(ref _isLateClaimFlowEnabled, value);
        }

        public int LateClaimAmountOfDaysAllowed
        {
            get => _lateClaimAmountOfDaysAllowed;
            set => SetProperty(ref _lateClaimAmountOfDaysAllowed, value);
        }

        public bool IsNoReceiptFlowEnabled
        {
            get => _isNoReceiptFlowEnabled;
            set => SetProperty(ref _isNoReceiptFlowEnabled, value);
        }

        /// <summary>
        /// IsExpenseClaimsEnabled is not combined with the per-type flags below; for example
        /// IsGeneralExpenseClaimEnabled can be true while this is false, and nothing in the class
        /// reconciles them.
        /// </summary>
        public bool IsExpenseClaimsEnabled
        {
            get => _isExpenseClaimsEnabled;
            set => SetProperty(ref _isExpenseClaimsEnabled, value);
        }

        public bool IsGeneralExpenseClaimEnabled
        {
            get => _isGeneralExpenseClaimEnabled;
            set => SetProperty(ref _isGeneralExpenseClaimEnabled, value);
        }

        public bool IsAllowanceClaimEnabled
        {
            get => _isAllowanceClaimEnabled;
            set => SetProperty(ref _isAllowanceClaimEnabled, value);
        }

        public bool IsAdvanceClaimEnabled
        {
            get => _isAdvanceClaimEnabled;
            set => SetProperty(ref _isAdvanceClaimEnabled, value);
        }

        public bool IsForexClaimEnabled
        {
            get => _isForexClaimEnabled;
            set => SetProperty(ref _isForexClaimEnabled, value);
        }

        public bool IsCreditCardReconEnabled
        {
            get => _isCreditCardReconEnabled;
            set => SetProperty(ref _isCreditCardReconEnabled, value);
        }
    }
}
