/*
 * Maps a cart step status to a background colour for a binding. Each of the four statuses picks
 * its own colour from the application resources. Null, non-status input and any enum value outside
 * the four cases all fall back to the open colour.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Steps
{
    public class CartStepStatusBackgroundColourValueConverter : IValueConverter
    {
        /// <summary>
        /// Each colour is resolved once, when this converter instance is built, and kept as a
        /// copied value. A later change to the resource is not seen by an existing instance.
        /// </summary>
        private readonly Color _completeColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Step.Complete");
        private readonly Color _errorColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Step.Error");
        private readonly Color _lockColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Step.Locked");
        private readonly Color _openColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Step.Open");
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or differently typed value fails this pattern, so an unbound step is drawn as
            // open.
            if (!(value is CartStepStatusType status))
                return _openColour;

            switch (status)
            {
                case CartStepStatusType.Open:
                    return _openColour;
                case CartStepStatusType.Complete:
                    return _completeColour;
                case CartStepStatusType.Locked:
                    return _lockColour;
                case CartStepStatusType.Error:
                    return _errorColour;
                // Catches enum values with no case of their own, such as an integer cast to the
                // enum, and draws them as open.
                default:
                    return _openColour;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
