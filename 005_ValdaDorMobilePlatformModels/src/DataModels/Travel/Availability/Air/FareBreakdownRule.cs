/*
 * Holds the selection and discount rules for one fare breakdown as bindable properties. The
 * properties are declared above their backing fields. Each value starts false, 0 or empty, and
 * each setter notifies bindings only when its value changes.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class FareBreakdownRule : BindableBase
    {
        public bool CanSelect { get => _canSelect; set => SetProperty(ref _canSelect, value); }
        public int AdvancedBookingDays { get => _advancedBookingDays; set => SetProperty(ref _advancedBookingDays, value); }
        public bool AdvancedBookingDaysBreached { get => _advancedBookingDaysBreached; set => SetProperty(ref _advancedBookingDaysBreached, value); }
        /// <summary>
        /// The remaining and total discount limits are stored independently. Nothing checks that
        /// the remaining value stays at or below the total, or that either is non-negative.
        /// </summary>
        public int DiscountRemainingLimit { get => _discountRemainingLimit; set => SetProperty(ref _discountRemainingLimit, value); }
        public int DiscountTotalLimit { get => _discountTotalLimit; set => SetProperty(ref _discountTotalLimit, value); }
        public string MessageDescription { get => _messageDescription; set => SetProperty(ref _messageDescription, value); }
        /// <summary>
        /// MessageNoDiscountReason is filled separately from the limits and flags, so it can be
        /// empty even when no discount applies.
        /// </summary>
        public string MessageNoDiscountReason { get => _messageNoDiscountReason; set => SetProperty(ref _messageNoDiscountReason, value); }

        private bool _canSelect = false;
        private int _advancedBookingDays = 0;
        private bool _advancedBookingDaysBreached = false;
        private int _discountRemainingLimit = 0;
        private int _discountTotalLimit = 0;
        private string _messageDescription = "";
        private string _messageNoDiscountReason = "";
    }
}
