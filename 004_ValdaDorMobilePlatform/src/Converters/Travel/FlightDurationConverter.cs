using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Travel
{
    public class FlightDurationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a TimeSpan is formatted. Seconds are dropped, and the largest non-zero unit
            // decides how many parts appear.
            if (value is TimeSpan duration)
            {
                // For example, 1 day 2 hours 5 minutes gives "1 d 2 h 5 min". 1 day 0 hours keeps
                // the zero: "1 d 0 h 0 min".
                if (duration.Days > 0)
                    return $"{duration.Days} d {duration.Hours} h {duration.Minutes} min";

                if (duration.Hours > 0)
                    return $"{duration.Hours} h {duration.Minutes} min";

                return $"{duration.Minutes} min";
            }

            // Non-TimeSpan input gives this fixed text.
            return "0 h 0 min";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
