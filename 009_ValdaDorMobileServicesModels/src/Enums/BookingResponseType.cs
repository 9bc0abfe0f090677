/*
 * Booking and ticketing outcomes as distinct bits, so they can be combined. For example,
 * BookingSuccess | TicketingSuccess gives 0x24.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum BookingResponseType : short
    {
        BookingPending = 0x1,
        BookingCancelled = 0x2,
        TicketingSuccess = 0x4,
        TicketingPartialSuccess = 0x8,
        BookingCancellationFailed = 0x10,
        BookingSuccess = 0x20,
        BookingPartialSuccess = 0x40,
        BookingFailure = 0x80,
        TicketingFailed = 0x100
    }
}
