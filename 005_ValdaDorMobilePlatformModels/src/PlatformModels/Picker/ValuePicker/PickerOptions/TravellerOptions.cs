/*
 * Adds a bindable traveller list to the base picker options; it starts empty, and only replacing
 * the whole list raises change notification.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class TravellerOptions : PickerOptionBase
    {
        private List<Traveller> _travellers = new List<Traveller>();
        public List<Traveller> Travellers { get=> _travellers; set => SetProperty(ref _travellers, value); }
    }
}
