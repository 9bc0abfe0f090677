using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Images
{
    /// <summary>
    /// The status icon of a receipt from its OCR display status and whether it is a duplicate:
    /// a duplicate shows the duplicate icon whatever its status.
    /// </summary>
    public class ReceiptOcrStatusValueConverter : IMultiValueConverter
    {
        /// <inheritdoc />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values?.Length > 1 && values[1] is true)
            {
                return ImageSource.FromFile("ic_ocr_duplicate");
            }

            return values?.Length > 0 && values[0] != null ? ImageSource.FromFile("ic_ocr_" + values[0].ToString().ToLowerInvariant()) : null;
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
