/*
 * A request item that pairs a class code with a flight id. Code defaults to an empty string.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings.Request
{
    public class Class
    {
        public string Code { get; set; } = "";
        public int FlightId { get; set; }
    }
}
