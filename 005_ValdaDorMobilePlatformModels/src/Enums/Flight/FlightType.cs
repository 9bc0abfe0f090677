/*
 * Classifies trip shapes; Return is 0, so a FlightType left unset reads as Return.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Flight
{
    public enum FlightType
    {

        Return = 0,
        OneWay = 1,
        MultiCity = 2,
        SmartRoutes = 3
    }
}
