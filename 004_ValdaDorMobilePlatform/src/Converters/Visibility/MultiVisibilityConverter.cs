using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Visibility
{
    /// <summary>
    /// Visible when any of the bound flags is true. With a comma-separated parameter ("FLK,FLZ"),
    /// visible when any bound value is one of the listed codes.
    /// </summary>
    public class MultiVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) return false;

            if (parameter is string codes && !string.IsNullOrEmpty(codes))
            {
                var codeList = codes.Split(',').Select(x => x.Trim()).ToList();
                return values.OfType<string>().Any(codeList.Contains);
            }

            return values.OfType<bool>().Any(x => x);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
