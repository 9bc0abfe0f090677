/*
 * Adds a bindable UserTypes value to the base picker options; until it is set, it holds the enum's
 * zero value.
 */
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class UserByTypeOptions : PickerOptionBase
    {
        private UserTypes _userTypes;
        public UserTypes UserTypes { get => _userTypes; set => SetProperty(ref _userTypes , value); }
    }
}
