/*
 * Fare source categories stored as int, with zero meaning unknown.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum FareType
    {
        Unknown = 0,
        Published = 1,
        Private = 2,
        Agency = 3,
        Corporate = 4,
        TravelManagementCompany = 5
    }
}
