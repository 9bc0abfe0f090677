using System;
using System.Globalization;
using Syncfusion.XForms.Buttons;
using ValdaDor.Mobile.Platform.Models.PlatformModels;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Interactions
{
    /// <summary>
    /// Turns a segment selection into the selected index together with the property the selection
    /// is for, which arrives as the converter parameter.
    /// </summary>
    public class SelectionChangedEventArgsConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Syncfusion.XForms.Buttons.SelectionChangedEventArgs eventArgs)) throw new ArgumentException("Expected value to be of type SelectionChangedEventArgs", nameof(value));

            return new SelectionChangeValue { Index = eventArgs.Index, Property = parameter };
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
