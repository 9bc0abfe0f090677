/*
 * Carries the values picked in a multi-select value picker together with the options used; Values
 * starts as an empty list rather than null, while Options starts null.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker
{
    public class MultiPickerResult
    {
        public List<IPickerValue> Values { get; set; } = new List<IPickerValue>();
        public PickerOptionBase Options { get; set; }
    }
}
