/*
 * Trip shape for a flight search, with Return as zero.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum FlightType
    {
        Return = 0,
        OneWay = 1,
        MultiCity = 2,
        SmartRoutes = 3
    }
}
