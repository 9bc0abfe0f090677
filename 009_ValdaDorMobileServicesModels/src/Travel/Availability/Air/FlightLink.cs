/*
 * Points at a flight by Id and records, also by id, the parent flight and class it belongs to.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class FlightLink
    {
        public int Id { get; set; }
        public int ParentFlightId { get; set; }
        public int ClassId { get; set; }
    }
}
