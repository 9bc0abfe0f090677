namespace ValdaDor.Mobile.Services.Models.Expense.Summary
{
    /// <summary>
    /// Summary of claims for the use on the menu.
    /// </summary>
    public class SummaryOfClaims
    {
        /// <summary>
        /// Quantity of open expense claims
        /// </summary>
        public int OpenExpenseQuantity { get; set; }

        /// <summary>
        /// Amount due for the open expense claims
        /// </summary>
        public decimal OpenExpenseTotal { get; set; }

        /// <summary>
        /// Quantity of open forex claims
        /// </summary>
        public int OpenForexQuantity { get; set; }

        /// <summary>
        /// Amount due for the open forex claims
        /// </summary>
        public decimal OpenForexTotal { get; set; }

        /// <summary>
        /// Quantity of rejected claims
        /// </summary>
        public int RejectedQuantity { get; set; }

        /// <summary>
        /// Amount due for the rejected claims
        /// </summary>
        public decimal RejectedTotal { get; set; }

        /// <summary>
        /// Quantity of claims waiting for approval
        /// </summary>
        public int ApprovalQuantity { get; set; }

        /// <summary>
        /// Amount due for the claims waiting for approval.
        /// </summary>
        public decimal ApprovalTotal { get; set; }

        /// <summary>
        /// Quantity of claims waiting for finance verification
        /// </summary>
        public int FinanceQuantity { get; set; }

        /// <summary>
        /// Amount due for the claims waiting for finance verification
        /// </summary
        public decimal FinanceTotal { get; set; }

        /// <summary>
        /// Quantity of claims that have been reimbursed
        /// </summary>
        public int ReimbursedQuantity { get; set; }

        /// <summary>
        /// Amount due for claims that has been reimbursed
        /// </summary>
        public decimal ReimbursedTotal { get; set; }

        /// <summary>
        /// Total quantity of claims
        /// </summary>
        public int TotalQuantity { get; set; }
    }
}
