using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue
{
    /// <summary>
    /// Picker value for a gender. Value is the one-character code the service stores; a new
    /// instance holds '\0', which no rule accepts as set.
    /// </summary>
    public class Gender : BindableBase, IPickerValue
    {
        private string _displayValue = "";

        private int _id = -1;

        private char _value = '\0';

        private string _icon = "";

        public char Value { get => _value; set => SetProperty(ref _value, value); }

        public int Id { get => _id; set => SetProperty(ref _id, value); }

        public string DisplayValue { get => _displayValue; set => SetProperty(ref _displayValue, value); }

        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }
    }
}
