namespace ValdaDor.Mobile.Services.Models.Expense.Summary
{
    /// <summary>
    /// One received currency: ForeignCurrencyAmount is in CurrencyCode, TotalAmountIncTax is in the
    /// claim currency.
    /// </summary>
    public class ForexReceived
    {
        /// <summary>
        /// Total Amount inlcuding any taxes
        /// </summary
        public decimal TotalAmountIncTax { get; set; }

        /// <summary>
        /// Amount in currency.
        /// </summary>
        public decimal ForeignCurrencyAmount { get; set; }

        /// <summary>
        /// Currency code
        /// </summary>
        public string CurrencyCode { get; set; }
    }
}
