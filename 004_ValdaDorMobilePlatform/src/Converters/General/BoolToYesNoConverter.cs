/*
 * Turns a bound flag into the display text Yes or No.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.General
{
    /// <summary>
    /// "Yes" for true, "No" otherwise.
    /// </summary>
    public class BoolToYesNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true gives Yes; false, null and any non-bool value give No.
            return value is bool flag && flag ? "Yes" : "No";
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
