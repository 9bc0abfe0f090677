using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Interactions
{
    /// <summary>
    /// Passes web view navigated event arguments through unchanged. Null or any other type throws.
    /// </summary>
    public class WebNavigatedEventArgsConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is WebNavigatedEventArgs eventArgs ? eventArgs : throw new ArgumentException("Expected value to be of type WebNavigatedEventArgs", nameof(value));
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
