using System;
using System.Globalization;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Interactions
{
    /// <summary>
    /// Turns a list item tap into the tapped item, so the screen's command gets the item and not
    /// the event.
    /// </summary>
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Syncfusion.ListView.XForms.ItemTappedEventArgs eventArgs ? eventArgs.ItemData : throw new ArgumentException("Expected value to be of type ItemTappedEventArgs", nameof(value));
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
