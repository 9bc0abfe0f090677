/*
 * Priced fare holding total and discounted amounts, policy and selection flags, rules, a last
 * ticketing date and optional per-traveller fares. FareLink carries an Id of the same kind to
 * refer to it.
 */
using System;
using System.Collections.Generic;

using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Fare
    {
        public int Id { get; set; }
        public FareType Type { get; set; }
        public Total TotalFare { get; set; }
        public DiscountedTotal DiscountedFare { get; set; }
        public bool InPolicy { get; set; }
        public bool TopPick { get; set; }
        public int LastSeatAvailability { get; set; }

        public string OutOfPolicyReason { get; set; }

        public FareRule Rules { get; set; }

        /// <summary>
        /// When unset, this holds DateTime.MinValue.
        /// </summary>
        public DateTime LastTicketingDate { get; set; }

        public bool DirectConnection { get; set; }
        public bool AllowMarkup { get; set; }

        public bool AdvancedPurchase { get; set; }

        /// <summary>
        /// Defaults to null, unlike the lists in AvailableFlights, so check it before enumerating.
        /// </summary>
        public List<TravellerFare> TravellerFares { get; set; } = null;
    }
}
