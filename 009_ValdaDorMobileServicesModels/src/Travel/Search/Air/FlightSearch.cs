using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Search.Air
{
    /// <summary>
    /// A flight availability request: who travels and the trips to search, sent to the air
    /// availability hub.
    /// </summary>
    public class FlightSearch
    {
        public Guid SegmentGuid { get; set; }
        public List<Traveller> Travellers { get; set; }
        public List<Trip> Trips { get; set; }
    }
}
