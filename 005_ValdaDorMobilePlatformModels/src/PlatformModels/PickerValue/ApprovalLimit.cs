/*
 * A bindable picker entry for an approval limit. Each setter calls BindableBase.SetProperty, which
 * raises PropertyChanged only when the new value differs, so bound pickers refresh only on real
 * changes.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue
{
    /// <summary>
    /// Picker value for an approval limit. Value is the amount the service stores.
    /// </summary>
    public class ApprovalLimit : BindableBase, IPickerValue
    {
        private string _displayValue = "";

        private int _id = -1;

        /// <summary>
        /// Decimal keeps base-ten amounts exact, such as 1500.10.
        /// </summary>
        private decimal _value = 0M;

        private string _icon = "";

        public decimal Value { get => _value; set => SetProperty(ref _value, value); }

        public int Id { get => _id; set => SetProperty(ref _id, value); }

        public string DisplayValue { get => _displayValue; set => SetProperty(ref _displayValue, value); }

        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }
    }
}
