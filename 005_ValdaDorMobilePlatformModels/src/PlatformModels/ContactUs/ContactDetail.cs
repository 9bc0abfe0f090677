using System.Windows.Input;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.ContactUs;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.ContactUs
{
    /// <summary>
    /// One way to reach a contact group: a phone number or an email address. Tapping the entry
    /// runs SelectClickCommand.
    /// </summary>
    public class ContactDetail : BindableBase
    {
        private string _displayValue = "";
        private string _icon = "";
        private ContactType _type;
        private string _value = "";
        private ICommand _selectClickCommand;

        public string DisplayValue { get => _displayValue; set => SetProperty(ref _displayValue, value); }

        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }

        public ContactType Type { get => _type; set => SetProperty(ref _type, value); }

        /// <summary>
        /// The number dialled or the address written to.
        /// </summary>
        public string Value { get => _value; set => SetProperty(ref _value, value); }

        public ICommand SelectClickCommand { get => _selectClickCommand; set => SetProperty(ref _selectClickCommand, value); }
    }
}
