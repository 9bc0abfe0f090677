/*
 * Expense line in a cart, with its attachments typed as OCR details. It records amounts in local
 * and optional foreign currency with the applied exchange rate, the category rules, and supplier
 * and invoice data. It also holds reasons for a missing or duplicate receipt, an optional linked
 * trip, the slip date, a card reconciliation flag and the form of payment.
 */
using System;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.Base;
using ValdaDor.Mobile.Services.Models.Category;
using ValdaDor.Mobile.Services.Models.Expense.Trip;
using ValdaDor.Mobile.Services.Models.Payment;

namespace ValdaDor.Mobile.Services.Models.Cart.CartItemType
{
    public class ExpenseCartItem : CartItem<FileAttachmentOcrDetail>
    {
        public string ForeignCurrencyCode { get; set; }
        public decimal? ForeignCurrencyAmount { get; set; }
        public decimal? ForeignUnitRateIncl { get; set; }
        public decimal AppliedExchangeRate { get; set; }
        public decimal LocalAmount { get; set; }
        public string CurrencyCode { get; set; }
        /// <summary>
        /// Category starts as a new instance, so it is not null unless set to null.
        /// </summary>
        public ExpenseCategoryRules Category { get; set; } = new ExpenseCategoryRules();
        public string SupplierName { get; set; }
        public string NoReceiptReason { get; set; }
        public string Reason { get; set; }
        public string InvoiceNo { get; set; }
        public ExpenseLinkedTrip LinkedTrip { get; set; }
        public DateTime SlipDate { get; set; }
        public bool IsCardRecon { get; set; }
        public string DuplicateReceiptReason { get; set; }
        public FormOfPayment FormOfPayment{ get; set; }
    }
}
