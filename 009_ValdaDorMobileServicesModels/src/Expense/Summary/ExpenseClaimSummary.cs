namespace ValdaDor.Mobile.Services.Models.Expense.Summary
{
    /// <summary>
    /// Summary row for an ordinary expense claim; TotalDue is in the claim's Currency.
    /// </summary>
    public class ExpenseClaimSummary : BaseClaimSummary
    {

        /// <summary>
        /// Total line items in the claim.
        /// </summary>
        public int TotalLineItems { get; set; }

        /// <summary>
        /// Total due of the claim.
        /// </summary>
        public decimal TotalDue { get; set; }

    }
}
