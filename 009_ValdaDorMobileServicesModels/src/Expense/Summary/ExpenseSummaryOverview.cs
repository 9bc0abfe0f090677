using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Expense.Summary
{
    /// <summary>
    /// Lists and Summary start non-null, so an empty overview still gives empty lists and zero
    /// totals.
    /// </summary>
    public class ExpenseSummaryOverview
    {
        /// <summary>
        /// List of expense claims
        /// </summary
        public List<ExpenseClaimSummary> ExpenseClaims { get; set; } = new List<ExpenseClaimSummary>();

        /// <summary>
        /// List of forex claims
        /// </summary>
        public List<ForexClaimSummary> ForexClaims { get; set; } = new List<ForexClaimSummary>();

        /// <summary>
        /// Menu Summary of Claims
        /// </summary>
        public SummaryOfClaims Summary { get; set; } = new SummaryOfClaims();
    }
}
