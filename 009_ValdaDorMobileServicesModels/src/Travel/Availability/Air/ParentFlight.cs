/*
 * Parent flight reduced to its Id, a value FlightLink.ParentFlightId can match.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class ParentFlight
    {
        public int Id { get; set; }
    }
}
