/*
 * Carries one bindable UserTypes property on top of the base picker options, starting at the
 * enum's zero value, with no other members.
 */
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class UserInCompanyByTypeOptions : PickerOptionBase
    {
        private UserTypes _userTypes;
        public UserTypes UserTypes { get => _userTypes; set => SetProperty(ref _userTypes , value); }
    }
}
