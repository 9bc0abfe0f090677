/*
 * Selects a button Style from a cart step status. The four candidate styles are supplied through
 * settable properties by whoever declares the converter, so the mapping here only chooses among
 * them. Non-status input and any other enum value both get the open style.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Steps
{
    public class CartStepStatusButtonGradientColourValueConverter : IValueConverter
    {
        /// <summary>
        /// A style left unassigned stays null, and Convert then returns null for the matching
        /// status, so a binding gets no style for it.
        /// </summary>
        public Style OpenButtonStyle { get; set; }

        public Style CompleteButtonStyle { get; set; }

        public Style ErrorButtonStyle { get; set; }

        public Style LockedButtonStyle { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and non-status values land here as well and take the open style.
            if (!(value is CartStepStatusType status))
                return OpenButtonStyle;

            switch (status)
            {
                case CartStepStatusType.Open:
                    return OpenButtonStyle;
                case CartStepStatusType.Complete:
                    return CompleteButtonStyle;
                case CartStepStatusType.Locked:
                    return LockedButtonStyle;
                case CartStepStatusType.Error:
                    return ErrorButtonStyle;
                default:
                    return OpenButtonStyle;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
