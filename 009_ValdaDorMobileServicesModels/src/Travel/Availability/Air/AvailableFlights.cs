/*
 * Root of an air availability result. Besides the search context (connection type, vendor, ticket
 * type, sector and segment ids, system and locality), it holds flat lists of fares, classes,
 * flights, legs, ancillaries and cost breakdowns. TicketOptions tie these together through link
 * objects that carry only an Id, ClassId, Code or Key. A consumer joins each link to the entry
 * with the same value in these lists, not by following object references.
 */
using System;
using System.Collections.Generic;

using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class AvailableFlights
    {
        public FlightConnectionType ConnectionType { get; set; }
        public string PreferredVendor { get; set; }
        public TicketType FlightType { get; set; }
        public Guid SectorGuid { get; set; }
        public Guid SegmentGuid { get; set; }

        public TravelSystem System { get; set; }

        public Locality Locality { get; set; }

        /// <summary>
        /// Each list starts empty rather than null, so it can be enumerated without a null check
        /// unless a setter assigns null.
        /// </summary>
        public List<TicketOption> TicketOptions { get; set; } = new List<TicketOption>();
        public List<Ancillary> Ancillaries { get; set; } = new List<Ancillary>();
        public List<Class> Classes { get; set; } = new List<Class>();
        public List<Fare> Fares { get; set; } = new List<Fare>();
        public List<Flight> Flights { get; set; } = new List<Flight>();
        public List<ParentFlight> ParentFlights { get; set; } = new List<ParentFlight>();
        public List<Leg> Legs { get; set; } = new List<Leg>();
        public List<FareCostBreakdown> FareCostBreakdowns { get; set; } = new List<FareCostBreakdown>();
    }
}
