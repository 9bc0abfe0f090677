/*
 * Classifies booking sectors; every member except All and Other carries a DescriptionAttribute
 * whose text can be read by reflection as a display label. Values are sparse: All and Other are
 * large negatives, SchoolOfRail is -50, and 27 and 28 are undefined.
 */
using System.ComponentModel;

namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum SectorType
    {
        /// <summary>
        /// All and Other sit far below zero, so they cannot collide with the positive sector values
        /// or with SchoolOfRail at -50; having no Description attribute, a reflection lookup finds
        /// none for them.
        /// </summary>
        All = -1000,
        Other = -1001,
        [Description("Unknown")]
        Unknown = 0,
        [Description("Air")]
        Air = 1,
        [Description("Car")]
        Car = 2,
        [Description("Hotel")]
        Hotel = 3,
        [Description("Transfer")]
        Transfer = 4,
        [Description("Advance")]
        Advance = 5,
        [Description("Forex")]
        Forex = 6,
        [Description("Expense Claims")]
        ExpenseClaims = 7,
        [Description("Fees")]
        Fees = 8,
        [Description("Miscellaneous")]
        Miscellaneous = 9,
        [Description("Allowance")]
        Allowance = 10,
        [Description("Bus")]
        Bus = 11,
        [Description("Train")]
        Train = 12,
        [Description("Charter")]
        Charter = 13,
        [Description("Parking")]
        Parking = 14,
        [Description("Visa")]
        Visa = 15,
        [Description("Hotel Group")]
        HotelGroup = 16,
        [Description("Insurance")]
        Insurance = 17,
        [Description("Seat")]
        Seat = 18,
        [Description("Book Off")]
        BookOff = 19,
        [Description("Daily Advance")]
        DailyAdvance = 20,
        [Description("MRO Invoice")]
        MroInvoice = 21,
        [Description("FTO")]
        Fto = 22,
        [Description("Stock Order")]
        StockOrder = 23,
        [Description("Health")]
        Health = 24,
        [Description("CatalogueOrder")]
        CatalogueOrder = 25,
        [Description("CashAndPCardPurchases")]
        CashAndPCardPurchases = 26,
        [Description("Ancillary")]
        Ancillary = 29,
        [Description("SchoolOfRail")]
        SchoolOfRail= -50,
        /// <summary>
        /// App-side only: the service sends none of the sectors below.
        /// </summary>
        [Description("Alternative Flight")]
        AlternativeFlight = 30,
        [Description("Incoming")]
        Incoming = 31,
        [Description("Recovery")]
        Recovery = 32,
        [Description("Outgoing")]
        Outgoing = 33
    }
}
