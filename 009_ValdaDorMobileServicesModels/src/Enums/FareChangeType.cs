/*
 * Whether a fare can be changed: not at all, for free, or with a penalty.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum FareChangeType : short
    {
        No = 0,
        Free = 1,
        Penalty = 2,
    }
}
