/*
 * Values read from a receipt: supplier, amount, invoice number, and whether it is flagged as a
 * duplicate.
 */
namespace ValdaDor.Mobile.Services.Models.Expense.Receipt
{
    public class OcrValues
    {
        public string SupplierName { get; set; }
        public decimal Amount { get; set; }
        public string InvoiceNo { get; set; }
        public bool IsDuplicate { get; set; }
    }
}
