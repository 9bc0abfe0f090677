/*
 * Represents one meal option for a grouped picker, with a code, a value text, an id, and the
 * picker's display value, group and icon. Strings start empty and Id starts at -1, and every
 * setter notifies through SetProperty only when the value changes.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    public class MasterMeal : BindableBase, IGroupedPickerValue
    {
        private string _code = "";
        private string _displayValue = "";
        private string _group = "";
        private int _id = -1;
        private string _value = "";

        private string _icon = "";

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        /// <summary>
        /// Value is a separate text from DisplayValue, and the class does not fill one from the
        /// other.
        /// </summary>
        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }
    }
}
