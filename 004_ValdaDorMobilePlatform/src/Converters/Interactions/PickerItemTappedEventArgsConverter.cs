using System;
using System.Globalization;
using Syncfusion.ListView.XForms;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Interactions
{
    /// <summary>
    /// Turns a tap on a picker list item, or on a picker chip, into the tapped picker value. A tap
    /// on anything that is not a picker value, such as a group header, gives null.
    /// </summary>
    public class PickerItemTappedEventArgsConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case Syncfusion.ListView.XForms.ItemTappedEventArgs itemTappedEventArgs:
                    return itemTappedEventArgs.ItemData as IPickerValue;
                case TappedEventArgs tappedEventArgs:
                    // A chip's tap carries the chip, whose binding context is its picker value.
                    return tappedEventArgs.Parameter as IPickerValue ?? (tappedEventArgs.Parameter as BindableObject)?.BindingContext as IPickerValue;
                default:
                    throw new ArgumentException("Expected value to be of type ItemTappedEventArgs or TappedEventArgs", nameof(value));
            }
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
