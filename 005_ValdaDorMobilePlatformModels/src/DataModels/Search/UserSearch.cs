/*
 * Represents one user found by a search, shown in a grouped multi-line picker: name, email
 * address, phone number and id, plus a display value, group, icon, and optional second and third
 * display lines. Strings start empty and Id starts at -1, so a result not yet filled shows no
 * text.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    public class UserSearch : BindableBase, IGroupedMultiPickerValue
    {
        private string _displayValue = "";
        private string _emailAddress = "";
        private string _group = "";
        /// <summary>
        /// The Has flags are separate booleans and start false. Setting SecondDisplayValue or
        /// ThirdDisplayValue does not change them, so a caller sets each flag with its text.
        /// </summary>
        private bool _hasSecondDisplayValue = false;
        private bool _hasThirdDisplayValue = false;
        private int _id = -1;
        private string _name = "";
        private string _phoneNumber = "";
        private string _secondDisplayValue = "";
        private string _thirdDisplayValue = "";

        private string _icon = "";

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string EmailAddress
        {
            get => _emailAddress;
            set => SetProperty(ref _emailAddress, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// DisplayValue is its own field and is not built from Name, EmailAddress or PhoneNumber,
        /// so whoever fills the result must set it too.
        /// </summary>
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
