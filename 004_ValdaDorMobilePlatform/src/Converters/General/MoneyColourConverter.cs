/*
 * Picks the text colour of an amount from two colour resources.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.General
{
    /// <summary>
    /// Text colour of an amount: negative amounts in crimson, the rest in charcoal.
    /// </summary>
    public class MoneyColourConverter : IValueConverter
    {
        /// <summary>
        /// Both colours are looked up once, when the converter is created, not on each conversion.
        /// </summary>
        private readonly Color _negativeColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Crimson");
        private readonly Color _defaultColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a decimal counts: -5m gives crimson, but an int -5, null or 0m gives charcoal.
            return value is decimal amount && amount < 0m ? _negativeColour : _defaultColour;
        }

        /// <summary>
        /// ConvertBack throws, so the binding must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
