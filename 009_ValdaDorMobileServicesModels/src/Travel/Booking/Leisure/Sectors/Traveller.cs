/*
 * Identifies a booking traveller by integer id only. TravellerDiscount extends it.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors
{
    public class Traveller
    {
        public int TravellerId { get; set; }
    }
}
