using System;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Air;

namespace ValdaDor.Mobile.Services.Models.Travel.Search.Air
{
    /// <summary>
    /// One leg of a searched trip: where from, where to, on which day and in which cabin.
    /// </summary>
    public class Leg
    {
        public Cabin Cabin { get; set; }
        public DateTime StartDate { get; set; }
        public string StartTime { get; set; }
        public string StartCountryCode { get; set; }
        public string StartLocationCode { get; set; }
        public LocationType? StartLocationType { get; set; }
        public string EndCountryCode { get; set; }
        public string EndLocationCode { get; set; }
        public LocationType? EndLocationType { get; set; }
        public FlightConnectionType FlightConnection { get; set; }
    }
}
