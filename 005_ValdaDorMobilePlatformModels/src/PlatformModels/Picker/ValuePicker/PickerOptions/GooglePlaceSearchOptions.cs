/*
 * Adds optional coordinates to the base picker options; both are nullable and start null, and each
 * can be set or left null independently of the other.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class GooglePlaceSearchOptions : PickerOptionBase
    {
        private double? _latitude;
        public double? Latitude { get => _latitude; set => SetProperty(ref _latitude, value); }

        private double? _longitude;
        public double? Longitude { get => _longitude; set => SetProperty(ref _longitude, value); }
    }
}
