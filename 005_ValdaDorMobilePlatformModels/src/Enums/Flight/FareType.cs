/*
 * Classifies fares into five kinds plus Unknown, which is 0 and so the default when unset.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Flight
{
    public enum FareType
    {
        Unknown = 0,
        Published = 1,
        Private = 2,
        Agency = 3,
        Corporate = 4,
        TravelManagementCompany = 5,
    }
}
