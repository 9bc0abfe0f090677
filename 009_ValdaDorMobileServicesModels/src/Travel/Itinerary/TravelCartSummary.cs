/*
 * Describes a single trip item flattened into one row. Trip-level fields such as CartGuid,
 * TripName and CartStatus repeat on each row, followed by the item's own fields and then by groups
 * of flight, car and transfer fields. Sector names the item's sector. Value-type fields that are
 * never set keep their defaults, such as 0, Guid.Empty or DateTime.MinValue.
 */
using System;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Transfer;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Itinerary
{
    /// <summary>
    /// One item of a trip, flattened: the fields of its sector are filled and the others are empty.
    /// </summary>
    public class TravelCartSummary
    {
        public int Id { get; set; }
        /// <summary>
        /// CartStatus is the status of the whole trip, while CartItemStatus further down is the
        /// status of this item.
        /// </summary>
        public Status<CartStatusType> CartStatus { get; set; }
        public Guid CartGuid { get; set; }
        public string TripName { get; set; }
        public string TripReference { get; set; }
        public Guid ApprovalGuid { get; set; }
        public DateTime LastTravelDate { get; set; }
        /// <summary>
        /// ItemNumber and ParentItemNumber are short, like the item numbers in TransferUpdate and
        /// UpdateCostcenters.
        /// </summary>
        public short ItemNumber { get; set; }
        public Status<CartItemStatusType> CartItemStatus { get; set; }
        public decimal Quantity { get; set; }
        public Guid SegmentGuid { get; set; }
        public short ParentItemNumber { get; set; }
        public Sector Sector { get; set; }
        public Vendor Vendor { get; set; }
        public string OrderNumber { get; set; }
        public string ConfirmationNumber { get; set; }
        public DateTime ItemStartDate { get; set; }
        public DateTime ItemEndDate { get; set; }
        public string TicketNumber { get; set; }
        public string StartLocationCode { get; set; }
        public string StartLocationName { get; set; }
        public string EndLocationCode { get; set; }
        public string EndLocationName { get; set; }
        /// <summary>
        /// Flight fields; CabinId is a plain int, so it reads 0 when nothing sets it.
        /// </summary>
        public string FlightNumber { get; set; }
        public string CheckInTerminal { get; set; }
        public string AircraftType { get; set; }
        public string FlightRoute { get; set; }
        public int CabinId { get; set; }
        public string CabinDescription { get; set; }
        /// <summary>
        /// The car pick-up fields copy only part of CarVendor: one emergency number and the first
        /// address line. The logo is a Guid here but a string in CarVendor.
        /// </summary>
        public int CarPickUpId { get; set; }
        public Guid CarPickUpLogoGuid { get; set; }
        public string CarPickUpName { get; set; }
        public string CarPickUpEmailAddress { get; set; }
        public string CarPickUpEmergencyNumber1 { get; set; }
        public string CarPickUpAddress1 { get; set; }
        public string CarDescription { get; set; }
        public string TransferMeetingPlace { get; set; }
        public InboundFlight InboundFlight { get; set; }
        public Address TransferPickUpLocation { get; set; }
        public Address TransferDropOffLocation { get; set; }
        /// <summary>
        /// Unlike the DateTime item dates above, transfer dates and times are strings, split into a
        /// date and a time, so this model does no parsing or time zone conversion on them.
        /// </summary>
        public string TransferPickUpDate { get; set; }
        public string TransferPickUpTime { get; set; }
        public string TransferDropOffDate { get; set; }
        public string TransferDropOffTime { get; set; }
        /// <summary>
        /// Qualified as Models.Shared.User because a User namespace also exists under Models, which
        /// would make a bare User ambiguous here.
        /// </summary>
        public Models.Shared.User Traveller { get; set; }
    }
}
