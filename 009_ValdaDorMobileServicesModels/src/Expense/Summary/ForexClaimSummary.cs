using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Expense.Summary
{
    /// <summary>
    /// Cash advance claim summary; all amounts are in the claim's Currency, and ForexReceived
    /// breaks the received cash down by foreign currency.
    /// </summary>
    public class ForexClaimSummary : BaseClaimSummary
    {
        /// <summary>
        /// Total Cost for all expenses included any taxes
        /// </summary>
        public decimal TotalTravelCost { get; set; }

        /// <summary>
        /// Total cash received
        /// </summary>
        public decimal AmountReceived { get; set; }

        /// <summary>
        /// Total cash returned
        /// </summary>
        public decimal AmountReturned { get; set; }

        /// <summary>
        /// Total expensed amount
        /// </summary>
        public decimal AmountExpensed { get; set; }

        /// <summary>
        /// Total Amount Paid
        /// </summary>
        public decimal AmountPaid { get; set; }

        /// <summary>
        /// Total outstanding amount due
        /// </summary>
        public decimal AmountOutstanding { get; set; }

        /// <summary>
        /// Breakdown of currencies received
        /// </summary>
        public List<ForexReceived> ForexReceived { get; set; } = new List<ForexReceived>();

    }
}
