using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Visibility
{
    /// <summary>
    /// Visible only while none of the bound flags is true, e.g. neither refreshing nor loading.
    /// </summary>
    public class InverseMultiVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values == null || !values.OfType<bool>().Any(x => x);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
