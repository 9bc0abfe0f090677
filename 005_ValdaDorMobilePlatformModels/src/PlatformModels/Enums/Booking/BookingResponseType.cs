/*
 * Booking outcomes where every member after Undefined (0) is a distinct power of two from 1 to
 * 256, so values can be OR-ed together without overlap.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Booking
{
    public enum BookingResponseType : short
    {
        Undefined = 0,
        BookingPending = 1,
        BookingCancelled = 2,
        TicketingSuccess = 4,
        TicketingPartialSuccess = 8,
        BookingCancellationFailed = 16,
        BookingSuccess = 32,
        BookingPartialSuccess = 64,
        BookingFailure = 128,
        TicketingFailed = 256
    }
}
