/*
 * Extends an OCR file attachment with receipt details: date, reason, location coordinates,
 * currency, timestamps, an offline sync guid, and the expense category rules and form of payment
 * that apply.
 */
using System;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Category;
using ValdaDor.Mobile.Services.Models.Payment;

namespace ValdaDor.Mobile.Services.Models.Expense.Receipt
{
    public class ReceiptAttachment : FileAttachmentOcrDetail
    {
        public int ReceiptId { get; set; }
        public string ReasonForReceipt { get; set; }
        public DateTime ReceiptDate { get; set; }
        /// <summary>
        /// Longitude and latitude are doubles that stay 0 when not set.
        /// </summary>
        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public string Currency { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime LastModified { get; set; }

        public Guid OfflineSyncGuid { get; set; }

        public ExpenseCategoryRules Category { get; set; }

        public FormOfPayment FormOfPayment { get; set; }
    }
}
