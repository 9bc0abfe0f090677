/*
 * Classifies fare changes as No, Free or Penalty; No is 0, so an unset value reads as No.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Flight
{
    public enum FareChangeType : short
    {
        No = 0,
        Free = 1,
        Penalty = 2,
    }
}
