/*
 * Extends Attachment with OCR results: status and display status, a reason, supplier, amount,
 * invoice number and a duplicate flag. Two constructors take raw file values and two copy an
 * existing Attachment. Within each pair, the only difference is whether supplier, amount and
 * invoice number are supplied or left at 0 and empty strings. All constructors write the fields
 * directly, so nothing is notified during construction.
 */
using System;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Attachments
{
    public class AttachmentOcr : Attachment
    {
        /// <summary>
        /// Chains to the base default constructor, then marks the attachment as never sent for OCR,
        /// with a matching reason text and display status.
        /// </summary>
        public AttachmentOcr()
        {
            _amount = default;
            _invoiceNo = "";
            _reason = "Not Sent For Ocr";
            _status = OcrStatusType.NotSentForOcr;
            _displayStatus = OcrDisplayStatusType.NotSubmittedForOcr;
            _supplierName = "";
            _isDuplicate = false;
        }

        /// <summary>
        /// The long file size converts implicitly to the base constructor's long? parameter, so the
        /// base never takes its null-size branch.
        /// </summary>
        public AttachmentOcr(int id, Guid guid, short? typeId, string fileName, long fileSize, string localPath, string thumbnailPath,OcrStatusType status,string reason,bool isDuplicate,OcrDisplayStatusType displayStatus) : base(id, guid, typeId, fileName, fileSize, localPath, thumbnailPath)
        {
            _amount = default;
            _invoiceNo = "";
            _reason = reason;
            _status = status;
            _displayStatus = displayStatus;
            _supplierName = "";
            _isDuplicate = isDuplicate;
        }

        /// <summary>
        /// Rebuilds the base from the source's public values, using its Type rather than its
        /// TypeId, so TypeId is recomputed from the enum. The clean name, MIME type and other base
        /// derivations are recalculated rather than copied. The source's sync status, loading state
        /// and CanDelete are not carried over.
        /// </summary>
        public AttachmentOcr(Attachment attachment, OcrStatusType status, string reason, bool isDuplicate, OcrDisplayStatusType displayStatus) : base(attachment.Id, attachment.Guid, attachment.Type, attachment.Name, attachment.Size, attachment.LocalPath, attachment.ThumbnailPath)
        {
            _amount = default;
            _invoiceNo = "";
            _supplierName = "";
            _reason = reason;
            _status = status;
            _displayStatus = displayStatus;
            _isDuplicate = isDuplicate;
        }

        public AttachmentOcr(int id, Guid guid, short? typeId, string fileName, long fileSize, string localPath, string thumbnailPath, OcrStatusType status, string reason,  string supplierName,decimal amount,string invoiceNo,bool isDuplicate, OcrDisplayStatusType displayStatus) : base(id, guid, typeId, fileName, fileSize, localPath, thumbnailPath)
        {
            _amount = amount;
            _invoiceNo = invoiceNo;
            _reason = reason;
            _status = status;
            _displayStatus = displayStatus;
            _supplierName = supplierName;
            _isDuplicate = isDuplicate;
        }

        public AttachmentOcr(Attachment attachment, OcrStatusType status, string reason, string supplierName, decimal amount, string invoiceNo, bool isDuplicate, OcrDisplayStatusType displayStatus) : base(attachment.Id, attachment.Guid, attachment.Type, attachment.Name, attachment.Size, attachment.LocalPath, attachment.ThumbnailPath) 
        {
            _amount = amount;
            _invoiceNo = invoiceNo;
            _supplierName = supplierName;
            _reason = reason;
            _status = status;
            _displayStatus = displayStatus;
            _isDuplicate = isDuplicate;
        }

        #region Fields

        private decimal _amount;
        private string _invoiceNo;
        private string _reason;
        private OcrStatusType _status;
        private OcrDisplayStatusType _displayStatus;
        private string _supplierName;
        private bool _isDuplicate;
        #endregion

        public OcrStatusType Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        public string Reason
        {
            get { return _reason; }
            set { SetProperty(ref _reason, value); }
        }

        public string SupplierName
        {
            get { return _supplierName; }
            set { SetProperty(ref _supplierName, value); }
        }

        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value); }
        }

        public string InvoiceNo
        {
            get { return _invoiceNo; }
            set { SetProperty(ref _invoiceNo, value); }
        }

        public bool IsDuplicate
        {
            get { return _isDuplicate; }
            set { SetProperty(ref _isDuplicate, value); }
        }

        /// <summary>
        /// Kept separately from Status; nothing in this class keeps the two in step when one of
        /// them changes.
        /// </summary>
        public OcrDisplayStatusType DisplayStatus
        {
            get => _displayStatus;
            set => SetProperty(ref _displayStatus, value);
        }
    }
}
