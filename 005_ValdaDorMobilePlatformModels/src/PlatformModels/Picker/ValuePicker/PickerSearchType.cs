/*
 * Picker search mode stored in a byte; None, at 0, is the default.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker
{
    public enum PickerSearchType: byte
    {
        None = 0,
        Filter = 1,
        Search = 2
    }
}
