/*
 * Gives the opposite of IsStringEmptyValueConverter for any bound value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Visibility
{
    /// <summary>
    /// True for a string with at least one character.
    /// </summary>
    public class IsStringNotEmptyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A number or other non-string becomes null under the cast and gives false, while a
            // space-only string gives true.
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
