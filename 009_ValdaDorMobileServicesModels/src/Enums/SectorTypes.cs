/*
 * Sector kinds whose display text is held in Description attributes and can be read through
 * reflection. For example, ExpenseClaims shows as "Expense Claims".
 */
using System.ComponentModel;

namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum SectorTypes
    {
        /// <summary>
        /// Unlike SectorType, All is 0 and Other is 100 here. An int cast between the two enums
        /// therefore maps SectorTypes.All to SectorType.Unknown, while codes 1 to 24 match by name.
        /// </summary>
        All = 0,
        Other = 100,
        [Description("Air")] Air = 1,
        [Description("Car")] Car = 2,
        [Description("Hotel")] Hotel = 3,
        [Description("Transfer")] Transfer = 4,
        [Description("Advance")] Advance = 5,
        [Description("Forex")] Forex = 6,
        [Description("Expense Claims")] ExpenseClaims = 7,
        [Description("Fees")] Fees = 8,
        [Description("Miscellaneous")] Miscellaneous = 9,
        [Description("Allowance")] Allowance = 10,
        [Description("Bus")] Bus = 11,
        [Description("Train")] Train = 12,
        [Description("Charter")] Charter = 13,
        [Description("Parking")] Parking = 14,
        [Description("Visa")] Visa = 15,
        [Description("Hotel Group")] HotelGroup = 16,
        [Description("Insurance")] Insurance = 17,
        [Description("Seat")] Seat = 18,
        [Description("Book Off")] BookOff = 19,
        [Description("Daily Advance")] DailyAdvance = 20,
        [Description("MRO Invoice")] MroInvoice = 21,
        [Description("FTO")] Fto = 22,
        [Description("Stock Order")] StockOrder = 23,
        [Description("Health")] Health = 24
    }
}
