/*
 * Extends the base picker options with a traveller list and two inclusion flags; these are plain
 * auto-properties, so changing them raises no PropertyChanged.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class SettlementCardSearchOptions : PickerOptionBase
    {
        public List<Traveller> Travellers { get; set; } = new List<Traveller>();
        /// <summary>
        /// IncludeExpired defaults to true and IncludeInActive to false.
        /// </summary>
        public bool IncludeExpired { get; set; } = true;
        public bool IncludeInActive { get; set; } = false;
    }
}
