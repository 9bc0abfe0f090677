/*
 * Models a receipt image as an OCR-aware attachment and adds receipt data: location, currency,
 * reason, dates, category, form of payment, OCR values and file bytes. Every constructor stamps
 * CreatedDate with the local DateTime.Now, empties the reason and the cached group, and attaches a
 * zeroed OcrValues, so OcrValues is non-null after construction. Most properties go through
 * SetProperty and raise PropertyChanged only on a real change. SetReceiptDetails copies the
 * receipt-level fields from another instance and then hands that instance to the base class's
 * SetAttachmentDetails, so an existing receipt object can be refreshed in place.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt
{
    public class ReceiptAttachment : AttachmentOcr
    {
        /// <summary>
        /// Receipt id; it stays 0 until a caller assigns it or SetReceiptDetails copies it in.
        /// </summary>
        private int _receiptId;
        private DateTime _createdDate;
        /// <summary>
        /// Nullable so a receipt can exist without coordinates; every constructor leaves both null.
        /// </summary>
        private double? _longitude;
        private double? _latitude;
        private string _currency;

        private string _reasonForReceipt;

        private DateTime _receiptDate;
        private DateTime _lastModified;
        private ExpenseCategoryRules _category;
        private FormOfPayment _formOfPayment;
        private OcrValues _ocrValues;

        /// <summary>
        /// Raw file content; it starts null from every constructor and SetReceiptDetails sets it
        /// back to null.
        /// </summary>
        private byte[] _fileBytes;

        private Guid _offlineSyncGuid;
        /// <summary>
        /// Field writes here bypass SetProperty, so no PropertyChanged is raised for them; only
        /// OcrValues is assigned through its property.
        /// </summary>
        public ReceiptAttachment()
        {
            this._createdDate = DateTime.Now;
            _longitude = null;
            _latitude = null;
            _fileBytes = null;
            _reasonForReceipt = "";
            // An empty _group makes the first read of Group compute the label from CreatedDate.
            _group = "";
            // A zero-valued OcrValues means code reading OcrValues.Amount and the other members
            // finds an object rather than null.
            OcrValues = new OcrValues()
            {
                Amount = 0.00M,
                InvoiceNo = "",
                SupplierName = "",
                IsDuplicate = false
            };
        }

        /// <summary>
        /// Passes every attachment and OCR argument unchanged to the AttachmentOcr constructor,
        /// then applies the same receipt defaults as the parameterless constructor; the coordinates
        /// keep their default of null.
        /// </summary>
        public ReceiptAttachment(int id, Guid guid, short? typeId, string fileName, long fileSize, string localPath, string thumbnailPath, OcrStatusType status, string reason, string supplier, decimal amount, string invoiceNo, bool isDuplicate, OcrDisplayStatusType displayStatus)
            : base(id, guid, typeId, fileName, fileSize, localPath, thumbnailPath, status, reason, supplier, amount, invoiceNo, isDuplicate, displayStatus)
        {
            this._createdDate = DateTime.Now;
            _fileBytes = null;
            _reasonForReceipt = "";
            _group = "";
            OcrValues = new OcrValues()
            {
                Amount = 0.00M,
                InvoiceNo = "",
                SupplierName = "",
                IsDuplicate = false
            };
        }

        /// <summary>
        /// Builds from an existing Attachment plus OCR results, forwarding both to the base
        /// constructor; the receipt-specific fields get the same defaults as in the other
        /// constructors.
        /// </summary>
        public ReceiptAttachment(Attachment attachment, OcrStatusType status, string reason, string supplier, decimal amount, string invoiceNo, bool isDuplicate, OcrDisplayStatusType displayStatus)
            : base(attachment, status, reason, supplier, amount, invoiceNo, isDuplicate, displayStatus)
        {
            this._createdDate = DateTime.Now;
            _fileBytes = null;
            _reasonForReceipt = "";
            _group = "";
            OcrValues = new OcrValues()
            {
                Amount = 0.00M,
                InvoiceNo = "",
                SupplierName = "",
                IsDuplicate = false
            };
        }

        public int ReceiptId
        {
            get => _receiptId;
            set => SetProperty(ref _receiptId, value);
        }

        public double? Longitude
        {
            get { return _longitude; }
            set { SetProperty(ref _longitude, value); }
        }

        public double? Latitude
        {
            get { return _latitude; }
            set { SetProperty(ref _latitude, value); }
        }

        /// <summary>
        /// Currency is not initialized by any constructor, so it is null until set or copied by
        /// SetReceiptDetails.
        /// </summary>
        public string Currency
        {
            get { return _currency; }
            set { SetProperty(ref _currency, value); }
        }

        public string ReasonForReceipt
        {
            get { return _reasonForReceipt; }
            set { SetProperty(ref _reasonForReceipt, value); }
        }

        /// <summary>
        /// Setting CreatedDate after Group has been read leaves the Group text as it was, because
        /// the getter recomputes only while _group is null or empty.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { SetProperty(ref _createdDate, value); }
        }

        public DateTime ReceiptDate
        {
            get { return _receiptDate; }
            set { SetProperty(ref _receiptDate, value); }
        }

        public DateTime LastModified
        {
            get { return _lastModified; }
            set { SetProperty(ref _lastModified, value); }
        }

        public ExpenseCategoryRules Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }

        public FormOfPayment FormOfPayment
        {
            get { return _formOfPayment; }
            set { SetProperty(ref _formOfPayment, value); }
        }

        /// <summary>
        /// Replacing the whole object raises PropertyChanged for OcrValues; changes to its members
        /// raise events on the OcrValues instance itself.
        /// </summary>
        public OcrValues OcrValues
        {
            get { return _ocrValues; }
            set { SetProperty(ref _ocrValues, value); }
        }

        public byte[] FileBytes
        {
            get { return _fileBytes; }
            set { SetProperty(ref _fileBytes, value); }
        }
        /// <summary>Whether the receipt is the one picked in the list.</summary>
        public bool IsSelected { get; set; }

        public Guid OfflineSyncGuid
        {
            get { return _offlineSyncGuid; }
            set { SetProperty(ref _offlineSyncGuid, value); }
        }

        private bool _updatedOffline;
        public bool UpdatedOffline
        {
            get { return _updatedOffline; }
            set { SetProperty(ref _updatedOffline, value); }
        }

        private string _group;
        public string Group
        {
            // Builds the label lazily from CreatedDate with the format "yyyy - MMMM": the
            // four-digit year, a spaced hyphen, then the full month name in the current culture.
            // The result is cached in _group, and no PropertyChanged is raised for Group.
            get
            {
                if (string.IsNullOrEmpty(_group))
                {
                    _group = $"{CreatedDate:yyyy - MMMM}";
                }
                return _group;
            }
        }

        /// <summary>
        /// Copies receipt-level fields from another receipt into this one; a null argument is
        /// ignored and leaves this instance unchanged. Each assignment goes through a setter, so
        /// bound views see every field that changes.
        /// </summary>
        public void SetReceiptDetails(ReceiptAttachment receipt)
        {
            if (receipt is null)
                return;

            FileBytes = null;
            ReceiptId = receipt.ReceiptId;
            LastModified = receipt.LastModified;
            ReasonForReceipt = receipt.ReasonForReceipt;
            Category = receipt.Category;
            FormOfPayment = receipt.FormOfPayment;
            CreatedDate = receipt.CreatedDate;
            Latitude = receipt.Latitude;
            Longitude = receipt.Longitude;
            Currency = receipt.Currency;
            CreatedDate = receipt.CreatedDate;
            IsDuplicate = receipt.IsDuplicate;
            Reason = receipt.Reason;
            DisplayStatus = receipt.DisplayStatus;
            // If the source has no OcrValues, the source is given a zeroed one first, so
            // SetAttachmentDetails receives a receipt whose OcrValues is non-null.
            if (receipt.OcrValues == null)
            {
                receipt.OcrValues = new OcrValues()
                {
                    Amount = 0.00M,
                    InvoiceNo = "",
                    SupplierName = "",
                    IsDuplicate = false
                };
            }
            // The base-class copy of the attachment and OCR fields runs last, after the
            // receipt-level fields.
            SetAttachmentDetails(receipt);
        }
    }
}
