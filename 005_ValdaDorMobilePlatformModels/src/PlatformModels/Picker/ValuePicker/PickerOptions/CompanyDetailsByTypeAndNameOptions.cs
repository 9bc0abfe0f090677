/*
 * Adds a single bindable integer Type, starting at 0, to the base picker options.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class CompanyDetailsByTypeAndNameOptions : PickerOptionBase
    {
        private int _type;
        public int Type { get => _type; set => SetProperty(ref _type, value); }
    }
}
