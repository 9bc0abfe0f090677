/*
 * Each member's value equals the row count in its name, so casting to int yields the limit
 * directly.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum RowLimitType
    {
        RowLimit10 = 10,
        RowLimit50 = 50,
        RowLimit250 = 250,
        RowLimit10000 = 10000,
        RowLimit50000 = 50000
    }
}
