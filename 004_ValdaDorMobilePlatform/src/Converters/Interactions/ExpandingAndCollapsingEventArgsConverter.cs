/*
 * Passes Syncfusion accordion expanding and collapsing event arguments through a binding
 * unchanged. Any other value throws an ArgumentException, so a converter attached to the wrong
 * event fails at once rather than passing on a wrong object.
 */
using System;
using System.Globalization;
using Syncfusion.XForms.Accordion;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Interactions
{
    public class ExpandingAndCollapsingEventArgsConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The pattern match only checks the type, and the same instance is returned, so
            // whatever receives it sees the original arguments object.
            return value is ExpandingAndCollapsingEventArgs eventArgs ? eventArgs : throw new ArgumentException("Expected value to be of type ExpandingAndCollapsingEventArgsConverter", nameof(value));
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
