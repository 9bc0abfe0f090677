/*
 * Air result filters numbered contiguously from 0 to 8; Cheapest, at 0, is the default when unset.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.FilterTypes
{
    public enum AirGeneralFilterType
    {
        Cheapest = 0,
        Fastest = 1,
        DepartureTime = 2,
        ArrivalTime = 3,
        Cabin = 4,
        FlightConnection = 5,
        Vendor = 6,
        Bag = 7,
        Time = 8
    }
}
