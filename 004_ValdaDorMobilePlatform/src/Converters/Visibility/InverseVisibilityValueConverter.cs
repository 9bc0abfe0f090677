using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Visibility
{
    /// <summary>
    /// Visible when a flag is false, or when a value is missing: null, or an empty string.
    /// </summary>
    public class InverseVisibilityValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case bool flag:
                    return !flag;
                case string text:
                    return string.IsNullOrEmpty(text);
                default:
                    return value == null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
