/*
 * Turns a bound number into a bool, true only above zero.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.General
{
    /// <summary>
    /// True when the number is greater than zero.
    /// </summary>
    public class GreaterThanZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives false before conversion; an int 3 becomes 3m and gives true, while text
            // that is not a number throws.
            return value != null && System.Convert.ToDecimal(value, culture) > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
