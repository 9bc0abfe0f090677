/*
 * Holds the data for one flight in an air cart: identifiers, route and timing, start and end
 * locations, aircraft, carrier, fare and per-traveller fares. It has no behavior of its own.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    public class Flight
    {
        public int Id { get; set; }
        public string FlightNumber { get; set; }
        public string FullFlightNumber { get; set; }
        public string TicketNumber { get; set; }
        public int StageNumber { get; set; }
        public string Route { get; set; }
        /// <summary>
        /// Defaults to TimeSpan.Zero when not set.
        /// </summary>
        public TimeSpan Layover { get; set; }
        public bool HasTechnicalStops { get; set; }
        public bool IsOvernightFlight { get; set; }
        public string CheckInTerminal { get; set; }
        public MealIncludedType MealsIncluded { get; set; }
        public MasterLocation StartLocation { get; set; }
        public MasterLocation EndLocation { get; set; }
        public Aircraft Aircraft { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add connections without a null check.
        /// TravellerFares has no initializer and stays null until it is assigned.
        /// </summary>
        public List<ConnectingFlight> ConnectingFlights { get; set; } = new List<ConnectingFlight>();
        public Vendor Carrier { get; set; }
        public Fare Fare { get; set; }
        public List<TravellerFare> TravellerFares { get; set; }
        public Schedule Schedule { get; set; }
    }
}
