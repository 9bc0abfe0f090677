/*
 * Carries a booking status update for a cart, identified by both its integer id and its guid.
 */
using System;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Complete;

namespace ValdaDor.Mobile.Services.Models.Cart.Response
{
    public class BookingStatusUpdate
    {
        public int CartId { get; set; }
        public Guid CartGuid { get; set; }
        public BookingResponseType ResponseType { get; set; }
        public string ResponseStatus { get; set; }
        /// <summary>
        /// Trip reference and message start non-null, so readers need not null-check them.
        /// </summary>
        public string TripReference { get; set; } = "";
        public BookingMessage Message { get; set; } = new BookingMessage();
    }
}
