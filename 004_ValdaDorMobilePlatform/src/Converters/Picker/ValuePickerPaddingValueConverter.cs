/*
 * Gives the value picker a top padding of 10 only in Search mode. Every other mode, and any value
 * that is not a PickerSearchType, gets zero padding.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Picker
{
    public class ValuePickerPaddingValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PickerSearchType valuePickerSearchType)
            {
                // Thickness takes left, top, right and bottom, so Search yields (0, 10, 0, 0). Any
                // other mode, such as Filter, falls to the zero branch.
                return valuePickerSearchType == PickerSearchType.Search
                    ? new Thickness(0, 10, 0, 0)
                    : new Thickness(0, 0, 0, 0);
            }

            return new Thickness(0, 0, 0, 0);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
