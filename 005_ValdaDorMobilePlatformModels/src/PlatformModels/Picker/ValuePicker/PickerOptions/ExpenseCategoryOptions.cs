/*
 * Adds a business unit id and four expense-kind flags to the base picker options; every property
 * raises change notification on set.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class ExpenseCategoryOptions : PickerOptionBase
    {
        private int _businessUnitId;
        public int BusinessUnitId { get => _businessUnitId; set => SetProperty(ref _businessUnitId, value); }

        /// <summary>
        /// The four flags are independent and all start false; nothing here stops several of them
        /// being true at once, so any one-of rule must be kept by the caller.
        /// </summary>
        private bool _isAdvance;
        public bool IsAdvance { get => _isAdvance; set => SetProperty(ref _isAdvance, value); }

        private bool _isAllowance;
        public bool IsAllowance { get => _isAllowance; set => SetProperty(ref _isAllowance, value); }

        private bool _isTripExpense;
        public bool IsTripExpense { get => _isTripExpense; set => SetProperty(ref _isTripExpense, value); }

        private bool _isGeneralExpense;
        public bool IsGeneralExpense { get => _isGeneralExpense; set => SetProperty(ref _isGeneralExpense, value); }
    }
}
