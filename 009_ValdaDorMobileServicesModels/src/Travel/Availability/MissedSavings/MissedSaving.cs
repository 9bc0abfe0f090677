/*
 * One missed-saving option tied to a fare and a flight. It holds an amount, a percentage, a
 * currency, a vendor, a flight number and a time difference.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings
{
    public class MissedSaving
    {
        public int FareId { get; set; }

        public int FlightId { get; set; }

        /// <summary>
        /// The string properties default to empty rather than null, so they can be read without
        /// null checks unless something assigns null.
        /// </summary>
        public string Description { get; set; } = "";

        public string Key { get; set; } = "";

        public decimal Saving { get; set; }

        public decimal Percentage { get; set; }

        public string CurrencyCode { get; set; } = "";

        public string VendorCode { get; set; } = "";

        public string FlightNumber { get; set; } = "";

        public int TimeDifference { get; set; }
    }
}
