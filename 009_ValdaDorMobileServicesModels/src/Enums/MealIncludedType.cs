/*
 * Three-state meal flag, where zero means unknown rather than no.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum MealIncludedType
    {
		Unknown = 0,
		Yes = 1,
		No = 2,
	}
}
