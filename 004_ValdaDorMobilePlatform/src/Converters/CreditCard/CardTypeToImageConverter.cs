/*
 * Maps a two-letter card type code to the image assigned to the matching property. A null value or
 * an unlisted code returns NotRecognized. The comparison is exact and case-sensitive on
 * value.ToString(), so "VI" gives Visa but "vi" does not. An unset property yields null.
 * ConvertBack throws, so the converter supports only one-way bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.CreditCard
{
    public class CardTypeToImageConverter : IValueConverter
    {
        public ImageSource  AirPlus                { get; set;}
        public ImageSource  Amex                   { get; set;}
        public ImageSource  Dinners                { get; set;}
        public ImageSource  MasterCard             { get; set;}
        public ImageSource  StanFleet              { get; set; }
        public ImageSource  Visa                   { get; set; }
        public ImageSource  NotRecognized          { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return NotRecognized;
            string val = value.ToString();
            if (val.Equals("AP"))   return AirPlus;
            if (val.Equals("AX"))   return Amex;
            if (val.Equals("DC"))   return Dinners;
            if (val.Equals("CA"))   return MasterCard;
            if (val.Equals("SF"))   return StanFleet;
            if (val.Equals("VI"))   return Visa;
            return NotRecognized;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
