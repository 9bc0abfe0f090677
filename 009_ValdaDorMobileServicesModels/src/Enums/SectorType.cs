/*
 * Sector kinds by numeric code. All, Other and SchoolOfRail are negative, outside the positive
 * code range, and zero means unknown.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum SectorType
    {
		All = -1000,
		Other = -1001,
		Unknown = 0,
		Air = 1,
		Car = 2,
		Hotel = 3,
		Transfer = 4,
		Advance = 5,
		Forex = 6,
		ExpenseClaims = 7,
		Fees = 8,
		Miscellaneous = 9,
		Allowance = 10,
		Bus = 11,
		Train = 12,
		Charter = 13,
		Parking = 14,
		Visa = 15,
		HotelGroup = 16,
		Insurance = 17,
		Seat = 18,
		BookOff = 19,
		DailyAdvance = 20,
		MroInvoice = 21,
		Fto = 22,
		StockOrder = 23,
		Health = 24,

        CatalogueOrder = 25,
        CashAndPCardPurchases = 26,
        Ancillary = 29,
		SchoolOfRail = -50,
	}
}
