/*
 * Booking rule for a flight: whether it can be booked, with subject and reason text.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class FlightRule
    {
        public bool CanBook { get; set; }
        public string Subject { get; set; }
        public string Reason { get; set; }
    }
}
