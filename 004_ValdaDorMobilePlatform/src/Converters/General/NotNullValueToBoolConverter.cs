/*
 * Turns a bound value into true when it is not null, for visibility bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.General
{
    /// <summary>
    /// True when there is a value.
    /// </summary>
    public class NotNullValueToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value, including an empty string or zero, gives true.
            return value != null;
        }

        /// <summary>
        /// ConvertBack throws, so bindings must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
