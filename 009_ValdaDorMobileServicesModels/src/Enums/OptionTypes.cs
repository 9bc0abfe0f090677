/*
 * Yes, no or all filter, stored as a byte.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum OptionTypes : byte
    {
        No = 0,
        Yes = 1,
        All = 2
    }
}
