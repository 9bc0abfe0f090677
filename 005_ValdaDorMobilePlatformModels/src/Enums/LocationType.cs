/*
 * Classifies locations in a byte; Airport is 0 and thus the default.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum LocationType : byte
    {
        Airport = 0,
        City = 1,
        Location = 2,
        PointOfInterest = 3,
        PrimaryCity = 4,
        Country = 5
    }
}
