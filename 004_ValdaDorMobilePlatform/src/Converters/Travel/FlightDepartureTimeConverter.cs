/*
 * Describes a signed minute offset as text. For example, -15 gives "15min earlier", 20 gives
 * "20min later" and 0 gives "Same time". Non-int input gives "Unknown".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Travel
{
    public class FlightDepartureTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int duration)
            {
                if (duration < 0) return $"{Math.Abs(duration)}min earlier";
                if (duration > 0) return $"{duration}min later";

                return "Same time";
            }

            return "Unknown";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
