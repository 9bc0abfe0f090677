/*
 * A combination identified by Key that lists links to its ancillaries, fares and legs, plus the id
 * of its cheapest fare.
 */
using System.Collections.Generic;

using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class TicketOption
    {
        public string Key { get; set; }

        public FlightType Type { get; set; }

        /// <summary>
        /// A plain int; nothing here checks it against the Ids in Fares.
        /// </summary>
        public int CheapestFareId { get; set; }

        /// <summary>
        /// All three link lists start empty rather than null.
        /// </summary>
        public List<AncillaryLink> Ancillaries { get; set; } = new List<AncillaryLink>();
        public List<FareLink> Fares { get; set; } = new List<FareLink>();
        public List<LegLink> Legs { get; set; } = new List<LegLink>();
    }
}
