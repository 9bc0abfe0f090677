/*
 * Row limits whose numeric values equal the row counts.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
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
