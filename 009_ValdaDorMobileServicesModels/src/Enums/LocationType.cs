/*
 * Kinds of place a location can be, stored as a byte.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum LocationType : byte
    {
		Airport = 0,
		City = 1,
		Location = 2,
		PointOfInterest = 3,
		PrimaryCity = 4
	}
}
