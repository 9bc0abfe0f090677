/*
 * Counts hotel nights from a TimeSpan using only whole days. Hours are ignored, so 36 hours counts
 * as 1 night.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Travel
{
    public class HotelStayDurationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimeSpan duration)
            {
                var numberOfNights = duration.Days;
                // Singular wording for exactly one night. For example, 5 days gives "5 nights".
                if (numberOfNights == 1)
                {
                    return $"1 night";
                }

                if (numberOfNights > 1)
                {
                    return $"{duration.Days} nights";
                }
            }

            // Zero or negative days, and non-TimeSpan input, all read "0 nights".
            return "0 nights";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
