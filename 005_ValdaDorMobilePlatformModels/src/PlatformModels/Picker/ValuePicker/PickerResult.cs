/*
 * Carries one picked value with the options it came from; Value starts null, while Options starts
 * as a fresh PickerOptionBase rather than null.
 */
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker
{
    public class PickerResult
    {
        public IPickerValue Value { get; set; } = null;
        public PickerOptionBase Options { get; set; } = new PickerOptionBase();
    }
}
