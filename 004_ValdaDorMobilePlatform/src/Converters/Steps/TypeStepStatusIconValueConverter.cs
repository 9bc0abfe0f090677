/*
 * Maps a type-step status to an icon glyph string. Locked and ComingSoon each get a glyph from a
 * private field, while any other status, null or non-status input yields an empty string, so no
 * icon text is shown.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Steps
{
    public class TypeStepStatusIconValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TypeStepStatusType booleanValue))
            {
                return "";
            }

            switch (booleanValue)
            {
                case TypeStepStatusType.Locked:
                    return _lockIcon;
                case TypeStepStatusType.ComingSoon:
                    return _comingSoonIcon;
                // Statuses other than Locked and ComingSoon land here and show no icon instead of
                // throwing.
                default:
                    return "";
            }
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// These readonly fields are declared after the methods but are initialised at
        /// construction, before Convert can run.
        /// </summary>
        private readonly string _comingSoonIcon = "\uF252";
        
        private readonly string _lockIcon  = "\uF30D";
    }
}
