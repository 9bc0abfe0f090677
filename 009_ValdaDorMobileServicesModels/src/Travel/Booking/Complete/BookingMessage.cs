/*
 * One subject with a list of message lines. The list is null until it is assigned.
 */
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Complete
{
    public class BookingMessage
    {
        public string Subject { get; set; }
        public List<string> Messages { get; set; }
    }
}
