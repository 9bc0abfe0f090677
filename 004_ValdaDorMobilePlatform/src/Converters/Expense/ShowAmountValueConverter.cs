using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Expense
{
    /// <summary>
    /// Shows an amount only when it is not zero; a missing amount is not shown.
    /// </summary>
    public class ShowAmountValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is decimal amount && amount != 0m;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
