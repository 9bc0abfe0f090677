using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    /// <summary>
    /// Within a TicketOption, names a fare by Id and its class by ClassId, and lists the flight
    /// links and per-traveller breakdown links that go with it.
    /// </summary>
    public class FareLink
    {
        public int Id { get; set; }
        public int ClassId { get; set; }
        /// <summary>
        /// Both lists start empty, not null, unless they are reassigned.
        /// </summary>
        public List<FlightLink> Flights { get; set; } = new List<FlightLink>();
        public List<FareCostBreakdownLink> FareCostBreakdowns { get; set; } = new List<FareCostBreakdownLink>();
    }
}
