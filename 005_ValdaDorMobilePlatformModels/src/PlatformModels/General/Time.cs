using System;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.General
{
    /// <summary>
    /// Picker value for a time of day, grouped by hour. SelectedTime stays null until a time is
    /// chosen, so a blank Time reads as unset.
    /// </summary>
    public class Time : BindableBase, IGroupedPickerValue
    {
        private string _displayValue = "";

        private int _id = -1;

        private TimeSpan? _selectedTime = null;

        private string _icon = "";

        private string _group = "";

        public TimeSpan? SelectedTime { get => _selectedTime; set => SetProperty(ref _selectedTime, value); }

        public int Id { get => _id; set => SetProperty(ref _id, value); }

        public string DisplayValue { get => _displayValue; set => SetProperty(ref _displayValue, value); }

        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }

        public string Group { get => _group; set => SetProperty(ref _group, value); }

        /// <summary>
        /// The time as the service stores it, "hh:mm" (for example "13:45"), or null when unset.
        /// </summary>
        public string GetTime()
        {
            return SelectedTime?.ToString(@"hh\:mm");
        }
    }
}
