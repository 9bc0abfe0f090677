using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Transfer;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Maps
{
    /// <summary>
    /// A pin on the transfer map, drawn as a two-tone icon whose glyphs, size and colours follow
    /// the marker Type.
    /// </summary>
    public class TransferMapMarker : ExtendedMapMarker
    {
        private TransferMarkerType _type;
        /// <summary>
        /// Both icons start empty, not null, so a binding never gets a null glyph.
        /// </summary>
        private string _primaryIcon = "";
        private string _secondaryIcon = "";
        /// <summary>
        /// IconSize is 0 and the colours hold the struct default until set.
        /// </summary>
        private double _iconSize;
        private Color _primaryColour;
        private Color _secondaryColour;

        /// <summary>
        /// Setting Type changes only Type. The icons, size and colours are set separately.
        /// </summary>
        public TransferMarkerType Type { get => _type; set => SetProperty(ref _type, value); }

        public string PrimaryIcon { get => _primaryIcon; set => SetProperty(ref _primaryIcon, value); }

        public string SecondaryIcon { get => _secondaryIcon; set => SetProperty(ref _secondaryIcon, value); }

        public double IconSize { get => _iconSize; set => SetProperty(ref _iconSize, value); }

        public Color PrimaryColour { get => _primaryColour; set => SetProperty(ref _primaryColour, value); }

        public Color SecondaryColour { get => _secondaryColour; set => SetProperty(ref _secondaryColour, value); }
    }
}
