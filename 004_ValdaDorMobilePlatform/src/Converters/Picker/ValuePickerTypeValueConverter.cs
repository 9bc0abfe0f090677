using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Picker
{
    /// <summary>
    /// True for Search and Filter, the types that show a search box; None and non-mode input give
    /// false.
    /// </summary>
    public class ValuePickerTypeValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PickerSearchType pickerSearchType)
            {
                if (pickerSearchType == PickerSearchType.Search) return true;
                if (pickerSearchType == PickerSearchType.Filter) return true;
            }

            return false;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
