using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Search.Air
{
    /// <summary>
    /// One ticket to search for, with its legs in travel order. Flights starts empty so that legs
    /// can be added one by one.
    /// </summary>
    public class Trip
    {
        public Guid SegmentGuid { get; set; }
        public Guid SectorGuid { get; set; }
        public int TicketNumber { get; set; }
        public TicketType TicketType { get; set; }
        public FlightConnectionType FlightConnection { get; set; }
        public Vendor PreferredVendor { get; set; }
        public List<Leg> Flights { get; set; } = new List<Leg>();
    }
}
