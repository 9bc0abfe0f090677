/*
 * Adds a bindable company id to the base picker options; it starts at 0 until a caller sets it.
 */
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class BusinessUnitOptions : PickerOptionBase
    {
        private int _companyId;
        public int CompanyId { get => _companyId; set => SetProperty(ref _companyId, value); }
    }
}
