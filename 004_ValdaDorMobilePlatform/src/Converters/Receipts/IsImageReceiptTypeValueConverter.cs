/*
 * Returns true when the bound receipt attachment type is Image or Pdf, so both land on the same
 * true result. Everything else, including null, gives false.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Enums;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Receipts
{
    public class IsImageReceiptTypeValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AttachmentFileType attachmentFileType)
            {
                // Pdf is grouped with Image here, while Document stays false. Together with
                // IsDocumentReceiptTypeValueConverter, no single value makes both receipt
                // converters return true.
                return attachmentFileType == AttachmentFileType.Image
                       || attachmentFileType == AttachmentFileType.Pdf;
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
