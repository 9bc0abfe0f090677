/*
 * Tests whether a date falls within the last 24 hours up to now, using local time.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.TripManager
{
    public class IsTripDateExpiredConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var tripDate = (DateTime) value;
                var now = DateTime.Now;

                // True for the window (now − 24h, now]. For example, at 12:00 a trip at 09:00 that
                // day gives true. A trip 25 hours ago, or any future time, gives false.
                return tripDate > now.AddHours(-24) && tripDate <= now;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
