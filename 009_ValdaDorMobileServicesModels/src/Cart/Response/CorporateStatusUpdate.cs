using System;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Complete;

namespace ValdaDor.Mobile.Services.Models.Cart.Response
{
    /// <summary>
    /// Booking update message used internally
    /// </summary>
    public class CorporateStatusUpdate : BookingStatusUpdate
    {
        /// <summary>
        /// Defaults mark an update not yet matched to a cart: CartId -1 and a pending response.
        /// </summary>
        public CorporateStatusUpdate()
        {
            Success = false;
            ResponseType = BookingResponseType.BookingPending;
            Message = new BookingMessage();
            CartId = -1;
            TripName = "";
            TripReference = "";
            // Local time, and both times are equal until TimeCompleted is set again.
            TimeReceived = DateTime.Now;
            TimeCompleted = DateTime.Now;
        }

        /// <summary>
        /// Success status
        /// </summary
        public bool Success { get; set; }

        /// <summary>
        /// Trip Name
        /// </summary
        public string TripName { get; set; }

        /// <summary>
        /// Time query from Redis
        /// </summary>
        public DateTime TimeReceived { get; set; }

        /// <summary>
        /// Time completed.
        /// </summary
        public DateTime TimeCompleted { get; set; }
    }
}
