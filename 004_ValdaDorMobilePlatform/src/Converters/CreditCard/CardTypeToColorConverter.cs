/*
 * Turns a two-letter card type code into the colour set on the matching property, falling back to
 * NotRecognized. The match uses value.ToString() and an exact, case-sensitive comparison, so "ax"
 * gives NotRecognized. A code whose property was never set returns null. ConvertBack throws, so
 * only one-way bindings work.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Validation.CreditCard;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.CreditCard
{
    public class CardTypeToColorConverter : CreditCardValidationRegex, IValueConverter
    {
        /// <summary>
        /// These values are nullable and are meant to be set in XAML resources.
        /// </summary>
        public Color? AirPlus { get; set; }
        public Color? Amex { get; set; }
        public Color? Dinners { get; set; }
        public Color? MasterCard { get; set; }
        public Color? StanFleet { get; set; }
        public Color? Visa { get; set; }
        public Color? NotRecognized { get; set; }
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
