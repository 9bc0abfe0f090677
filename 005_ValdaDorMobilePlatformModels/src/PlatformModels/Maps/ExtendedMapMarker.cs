using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Maps
{
    /// <summary>
    /// A map pin with a label and an icon glyph. Latitude and Longitude are invariant-culture
    /// strings, as the map layers take them.
    /// </summary>
    public class ExtendedMapMarker : BindableBase
    {
        private string _label = "";
        private string _latitude = "";
        private string _longitude = "";
        private string _icon = "";

        public string Label { get => _label; set => SetProperty(ref _label, value); }

        public string Latitude { get => _latitude; set => SetProperty(ref _latitude, value); }

        public string Longitude { get => _longitude; set => SetProperty(ref _longitude, value); }

        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }
    }
}
