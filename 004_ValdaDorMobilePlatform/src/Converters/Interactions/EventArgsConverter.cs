using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Interactions
{
    /// <summary>
    /// Passes event arguments through unchanged so they can be handed to screen logic. Any other
    /// value is rejected.
    /// </summary>
    public class EventArgsConverter : IValueConverter
    {
        /// <summary>
        /// Passes the event arguments through unchanged.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-EventArgs value throws an ArgumentException instead of returning
            // null, so a wrong binding fails loudly.
            return value is EventArgs eventArgs ? eventArgs : throw new ArgumentException("Expected value to be of type EventArgs", nameof(value));
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
