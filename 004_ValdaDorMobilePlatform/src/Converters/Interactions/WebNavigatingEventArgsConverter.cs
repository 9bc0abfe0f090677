using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Interactions
{
    /// <summary>
    /// Passes web view navigating event arguments through unchanged. Null or any other type throws.
    /// </summary>
    public class WebNavigatingEventArgsConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is WebNavigatingEventArgs eventArgs ? eventArgs : throw new ArgumentException("Expected value to be of type WebNavigatingEventArgs", nameof(value));
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
