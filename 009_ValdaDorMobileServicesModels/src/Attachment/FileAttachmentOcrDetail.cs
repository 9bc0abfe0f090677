/*
 * Attachment that also carries OCR results: processing and display status, the extracted supplier,
 * amount and invoice number, and a reason text.
 */
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Expense.Receipt;

namespace ValdaDor.Mobile.Services.Models.Attachment
{
    public class FileAttachmentOcrDetail : FileAttachmentDetail
    {
        public OcrStatusType Status { get; set; }
        /// <summary>
        /// Reads the enum as a short and widens it to int, so Status = Warning yields 300. There is
        /// no setter.
        /// </summary>
        public int StatusId => (short)Status;
        public OcrDisplayStatusType OcrDisplayStatus { get; set; }
        public int OcrDisplayStatusId => (short)OcrDisplayStatus;
        public string Reason { get; set; }
        public string Supplier { get; set; }
        public decimal Amount { get; set; }
        public string InvoiceNo { get; set; }
        public OcrValues OcrValues { get; set; }
	}
}
