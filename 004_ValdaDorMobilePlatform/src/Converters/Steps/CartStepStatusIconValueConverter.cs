/*
 * Turns a cart step status into a single-glyph string, one per status. Null or non-status input
 * produces an empty string, so no glyph is shown. Any unlisted enum value shows the open glyph.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Steps
{
    public class CartStepStatusIconValueConverter : IValueConverter
    {
        /// <summary>
        /// The four glyph strings are returned unchanged. Their appearance depends on the font used
        /// by the bound label.
        /// </summary>
        private readonly string _completeIcon = "\uF058";
        private readonly string _errorIcon = "\uF057";
        private readonly string _lockIcon = "\uF30D";
        private readonly string _openIcon = "\u270F";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the colour converters, this returns an empty string rather than the open
            // value for a missing status.
            if (!(value is CartStepStatusType status))
                return "";

            switch (status)
            {
                case CartStepStatusType.Open:
                    return _openIcon;
                case CartStepStatusType.Complete:
                    return _completeIcon;
                case CartStepStatusType.Locked:
                    return _lockIcon;
                case CartStepStatusType.Error:
                    return _errorIcon;
                // An enum value outside the four cases still shows the open glyph.
                default:
                    return _openIcon;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
