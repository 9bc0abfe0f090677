/*
 * A single flight with its numbers, route, layover, locations, aircraft, carrier, schedule,
 * settlement mode and stage number, plus booking rules and technical stops. Leg refers to a flight
 * through FlightId, and FlightLink through Id.
 */
using System;
using System.Collections.Generic;

using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Flight
    {
        public int Id { get; set; }
        public string FlightNumber { get; set; }
        public string FullFlightNumber { get; set; }
        public string Route { get; set; }

        /// <summary>
        /// A TimeSpan that reads as zero when unset.
        /// </summary>
        public TimeSpan Layover { get; set; }
        public bool HasTechnicalStops { get; set; }

        public bool IsOvernightFlight { get; set; }

        public string CheckInTerminal { get; set; }

        public MealIncludedType MealsIncluded { get; set; }

        public MasterLocation StartLocation { get; set; }
        public MasterLocation EndLocation { get; set; }

        public Aircraft Aircraft { get; set; }

        public Vendor Carrier { get; set; }

        public Schedule Schedule { get; set; }

        public Settlement SettlementMode { get; set; }

        public int StageNumber { get; set; }

        /// <summary>
        /// Neither list has an initializer, so both are null until assigned; check them before
        /// enumerating.
        /// </summary>
        public List<FlightRule> Rules { get; set; }
        public List<TechnicalStop> TechnicalStops { get; set; }
    }
}
