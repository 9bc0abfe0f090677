/*
 * Labels a flight by its number of stops. For example, 3 gives "3 Stops" and 1 gives "1 Stop".
 * Zero, negative counts and non-int input all read "Non-Stop".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Travel
{
    public class FlightStopConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is int stops)
            {
                if (stops > 1)
                {
                    return $"{stops} Stops";
                }
                else if (stops == 1)
                {
                    return "1 Stop";
                }
            }
            // Reached for counts below 1 and for anything that is not an int.
            return "Non-Stop";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
