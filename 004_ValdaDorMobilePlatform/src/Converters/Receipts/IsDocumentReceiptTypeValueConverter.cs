/*
 * Returns true only when the bound attachment type is AttachmentFileType.Document. Null or any
 * other value yields false, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Enums;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Receipts
{
    public class IsDocumentReceiptTypeValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AttachmentFileType attachmentFileType)
            {
                // Image and Pdf attachments return false here, while
                // IsImageReceiptTypeValueConverter treats those two as its true cases.
                return attachmentFileType == AttachmentFileType.Document;
            }

            return false;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
