/*
 * Travel kinds 1 to 4 match the numbers of SectorType's Air, Car, Hotel and Transfer; None is 0.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Booking
{
    public enum BookingTravelType
    {
        None = 0,
        Air = 1,
        Car = 2,
        Hotel = 3,
        Transfer = 4
    }
}
