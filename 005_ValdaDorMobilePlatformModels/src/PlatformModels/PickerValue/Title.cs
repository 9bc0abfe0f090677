using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue
{
    /// <summary>
    /// Picker value for a personal title, grouped by its first letter. Value is the text the
    /// service stores.
    /// </summary>
    public class Title : BindableBase, IGroupedPickerValue
    {
        private string _displayValue = "";

        private int _id = -1;

        private string _value = "";

        private string _icon = "";

        private string _group = "";

        public string Value { get => _value; set => SetProperty(ref _value, value); }

        public int Id { get => _id; set => SetProperty(ref _id, value); }

        public string DisplayValue { get => _displayValue; set => SetProperty(ref _displayValue, value); }

        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }

        public string Group { get => _group; set => SetProperty(ref _group, value); }
    }
}
