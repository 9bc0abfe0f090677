/*
 * Reports whether an inbound flight is filled in enough to show.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Transfer;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Travel
{
    public class InboundFlightExistsValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is InboundFlight inboundFlight)) return false;

            // True only when flight number, vendor code and vendor name are all non-null and
            // non-empty. A whitespace-only value still counts as present. A null or other-typed
            // input gives false.
            return !string.IsNullOrEmpty(inboundFlight.FlightNumber) && !string.IsNullOrEmpty(inboundFlight.VendorCode) && !string.IsNullOrEmpty(inboundFlight.VendorName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
