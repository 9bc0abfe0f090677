/*
 * Traveller age band, with Adult as the zero default.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum TravellerAgeType
    {
		Adult = 0,
		Child = 1,
		Infant = 2
    }
}
