/*
 * Builds a label from several bound values, adding " *" when a true bool is seen.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Validation
{
    public class IsRequiredMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isRequired;
            if (values == null) return true;
            string text = "";
            // Values are read in order. The latest string seen becomes the text, and the first
            // true bool returns it with " *" at once. For example, ["Name", true] gives "Name *",
            // but [true, "Name"] gives " *".
            foreach (object value in values)
            {
                if (value is string)
                {
                    text = value.ToString();
                }
                if (value is bool)
                {   
                    isRequired = (bool)value;
                    if (isRequired) return $"{text} *";
                }
            }
            // With no true bool, this is the last string seen, or an empty string if there was
            // none.
            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
