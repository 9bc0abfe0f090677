/*
 * Booking confirmation steps numbered 0 to 3 in the order they are declared.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Booking
{
    public enum BookingConfirmationStepType
    {
        Summary = 0,
        Compliance = 1,
        Payment = 2,
        Finalise = 3
    }
}
