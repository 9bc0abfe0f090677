/*
 * Three-state meal flag where Unknown is 0, so an unset value stays Unknown.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Flight
{
    public enum MealIncludedType
    {
        Unknown = 0,
        Yes = 1,
        No = 2
    }
}
