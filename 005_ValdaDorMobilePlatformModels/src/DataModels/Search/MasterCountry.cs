/*
 * Represents one country entry for a grouped multi-line picker: code, name, dialing code and id,
 * plus a display value, group, icon, and optional second and third display lines. All strings
 * start empty and the id starts at -1, so a new instance shows no text until it is filled.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    public class MasterCountry : BindableBase, IGroupedMultiPickerValue
    {
        private string _code = "";
        private string _dialingCode = "";
        private string _displayValue = "";
        private string _group = "";
        /// <summary>
        /// The Has flags are stored apart from the second and third texts. Setting
        /// SecondDisplayValue does not turn HasSecondDisplayValue on, so a caller must set both.
        /// </summary>
        private bool _hasSecondDisplayValue = false;
        private bool _hasThirdDisplayValue = false;
        /// <summary>
        /// Id starts at -1 rather than 0, so code testing for an unassigned country must compare
        /// against -1.
        /// </summary>
        private int _id = -1;
        private string _name = "";
        private string _secondDisplayValue = "";
        private string _thirdDisplayValue = "";
        private string _icon = "";

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string DialingCode
        {
            get => _dialingCode;
            set => SetProperty(ref _dialingCode, value);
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

        public string SecondDisplayValue
        {
            get => _secondDisplayValue;
            set => SetProperty(ref _secondDisplayValue, value);
        }

        public bool HasSecondDisplayValue
        {
            get => _hasSecondDisplayValue;
            set => SetProperty(ref _hasSecondDisplayValue, value);
        }

        public string ThirdDisplayValue
        {
            get => _thirdDisplayValue;
            set => SetProperty(ref _thirdDisplayValue, value);
        }

        public bool HasThirdDisplayValue
        {
            get => _hasThirdDisplayValue;
            set => SetProperty(ref _hasThirdDisplayValue, value);
        }
    }
}
