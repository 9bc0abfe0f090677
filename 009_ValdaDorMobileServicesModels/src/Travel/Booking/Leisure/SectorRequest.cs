/*
 * Wraps one sector of a leisure booking. Only a flight sector is carried in this shape.
 */
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure
{
    public class SectorRequest
    {
        public FlightSector Flight { get; set; }
    }
}
