/*
 * Chooses the data template for an attachment item by its file type. OCR attachments get their own
 * image and PDF views, and NotAttachment maps to the add-item template for both kinds.
 */
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;

namespace ValdaDor.Mobile.Platform.TemplateSelectors
{
    public class AttachmentRotatorTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PdfDocumentViewTemplate { get; set; }

        public DataTemplate DocumentViewTemplate { get; set; }

        public DataTemplate ImageViewTemplate { get; set; }

        public DataTemplate OcrImageTemplate { get; set; }

        public DataTemplate OcrPdfTemplate { get; set; }

        public DataTemplate AddItemTemplate { get; set; }
        
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The OCR check runs first. An AttachmentOcr of any other file type falls through to
            // the Attachment check, which matches it only if AttachmentOcr derives from
            // Attachment.
            if (item is AttachmentOcr ocr)
            {
                if (ocr.FileType == AttachmentFileType.NotAttachment)
                    return AddItemTemplate;
                if (ocr.FileType == AttachmentFileType.Image)
                    return OcrImageTemplate;
                if (ocr.FileType == AttachmentFileType.Pdf)
                    return OcrPdfTemplate;
            }

            if (item is Attachment attachment)
            {
                if (attachment.FileType == AttachmentFileType.NotAttachment)
                    return AddItemTemplate;
                if (attachment.FileType == AttachmentFileType.Image)
                    return ImageViewTemplate;
                if (attachment.FileType == AttachmentFileType.Pdf)
                    return PdfDocumentViewTemplate;
                if (attachment.FileType == AttachmentFileType.Document)
                    return DocumentViewTemplate;
            }

            // Any other item, or an attachment with an unhandled file type, gets the document
            // template instead of null.
            return DocumentViewTemplate;
        }
    }
}
