/*
 * Names the two directions a fare and flight link can run; FareToFlightId is 0 and thus the
 * default.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Flight
{
    public enum FareLinkType
    {
        FareToFlightId = 0,
        FlightIdToFare = 1
    }
}
