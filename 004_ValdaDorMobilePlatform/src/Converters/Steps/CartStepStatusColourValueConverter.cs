/*
 * Maps a cart step status to a foreground colour from the shared palette rather than from the step
 * background keys. Complete, error, locked and open each have one colour. Null, non-status input
 * and any other enum value yield the open colour, as in the background converter.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Steps
{
    public class CartStepStatusColourValueConverter : IValueConverter
    {
        /// <summary>
        /// Read once, when the instance is constructed, into readonly copies. Resource changes made
        /// after construction do not reach a converter that already exists.
        /// </summary>
        private readonly Color _completeColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary");
        private readonly Color _errorColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Crimson");
        private readonly Color _lockColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Grey40");
        private readonly Color _openColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.BluePrimary");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The pattern fails for null or any other type, so the fallback is the open colour
            // rather than an empty result.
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
