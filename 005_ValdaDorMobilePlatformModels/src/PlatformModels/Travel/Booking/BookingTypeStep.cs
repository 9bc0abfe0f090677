/*
 * A type step that also records a travel sector. It inherits TypeStep's status-to-view mapping,
 * and its constructor sets Sector to Unknown explicitly rather than relying on the enum's zero
 * value.
 */
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Booking;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Booking
{
    public class BookingTypeStep : TypeStep
    {
        public BookingTypeStep()
        {
            Sector = SectorType.Unknown;
        }

        private SectorType _sector;
        public SectorType Sector { get => _sector; set => SetProperty(ref _sector, value); }
    }
}
