/*
 * Byte-backed filter values: InActive 0, Active 1, All 2.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum ActiveType : byte
    {
        InActive,
        Active,
        All,
    }
}
