/*
 * Turns a bool into LayoutOptions for the value picker's close element: true gives StartAndExpand
 * and false gives CenterAndExpand.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Picker
{
    public class ValuePickerCloseValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool valueBool)
            {
                return valueBool ? LayoutOptions.StartAndExpand : LayoutOptions.CenterAndExpand;
            }

            // Null or a non-bool value gets the same StartAndExpand as true, so an unset binding
            // places the element at the start.
            return LayoutOptions.StartAndExpand;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
