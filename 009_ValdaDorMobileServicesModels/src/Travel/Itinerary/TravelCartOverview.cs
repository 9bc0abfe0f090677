/*
 * Carries a trip's id, Guid and reference and its status, both as a raw StatusId and as a typed
 * Status. It also holds the span of travel dates and the counts of travellers and of flights,
 * cars, hotels and transfers.
 */
using System;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Itinerary
{
    /// <summary>
    /// One trip in the trip list, with how many items of each sector it holds.
    /// </summary>
    public class TravelCartOverview
    {
        public int CartId { get; set; }
        public Guid CartGuid { get; set; }
        public string CartReference { get; set; }
        public string CartName { get; set; }
        public int StatusId { get; set; }
        public Status<CartStatusType> CartStatus { get; set; }
        public DateTime FirstTravelDate { get; set; }
        public DateTime LastTravelDate { get; set; }
        /// <summary>
        /// The login source comes both as an id and as text.
        /// </summary>
        public int LoginSourceId { get; set; }
        public string LoginSource { get; set; }
        public int TravellersCount { get; set; }
        public int FlightCount { get; set; }
        public int CarCount { get; set; }
        public int HotelCount { get; set; }
        public int TransferCount { get; set; }
    }
}
