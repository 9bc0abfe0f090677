using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Platform.Converters.General
{
    /// <summary>
    /// Edits an amount as text: the amount is shown with two decimals, and typed text is read back
    /// as an amount, with text that is not a number read as zero. Also usable in XAML as a markup
    /// extension ({general:DecimalConverter}).
    /// </summary>
    public class DecimalConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is decimal amount ? amount.ToString("0.00", culture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return decimal.TryParse(value as string, NumberStyles.Number, culture, out var amount) ? amount : 0m;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
