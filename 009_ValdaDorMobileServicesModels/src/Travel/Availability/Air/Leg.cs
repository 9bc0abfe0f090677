/*
 * Summary of one leg: carrier, flight number, schedule, stop count, total layover and duration,
 * endpoints and combined route. It is tied to a Flight through FlightId.
 */
using System;

using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Leg
    {
        public int FlightId { get; set; }

        public Vendor Carrier { get; set; }
        public string FlightNumber { get; set; }

        /// <summary>
        /// HasConnections and NumberOfStops are separate values, and nothing here keeps them
        /// consistent.
        /// </summary>
        public bool HasConnections { get; set; }

        public Schedule Schedule { get; set; }

        /// <summary>
        /// Both are stored rather than computed from the flights, and they read as zero when unset.
        /// </summary>
        public TimeSpan TotalLayover { get; set; }
        public TimeSpan TotalDuration { get; set; }

        public int NumberOfStops { get; set; }
        public MasterLocation StartLocation { get; set; }
        public MasterLocation EndLocation { get; set; }

        public string CombinedRoute { get; set; }
    }
}
