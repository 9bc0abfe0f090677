/*
 * Turns a list of error strings into a bool that is true when the list has at least one entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using IValueConverter = Xamarin.Forms.IValueConverter;

namespace ValdaDor.Mobile.Platform.Converters.Validation
{
    public class FormErrorsEmptyToBoolValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a List<string> qualifies. Null, or any other collection type, gives false even
            // if it holds items.
            if (value is List<string> errors)
            {
                return errors.Any();
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
