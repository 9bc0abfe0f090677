/*
 * Maps a type step status to a foreground palette colour. Open is primary green, locked and
 * unavailable are two greys, and coming soon is orange. The colours are looked up once when the
 * instance is constructed.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Steps
{
    public class TypeStepStatusColourValueConverter : IValueConverter
    {
        private readonly Color _comingSoonColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.OrangePrimary");
        private readonly Color _lockColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Grey40");
        private readonly Color _unavailableColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Grey80");
        private readonly Color _openColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary");
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TypeStepStatusType status))
                return "";

            // Each named status has one arm, and the discard arm sends any other enum value to the
            // open colour, so every status value yields a colour.
            return status switch
            {
                TypeStepStatusType.Open => _openColour,
                TypeStepStatusType.Locked => _lockColour,
                TypeStepStatusType.ComingSoon => _comingSoonColour,
                TypeStepStatusType.Unavailable => _unavailableColour,
                _ => _openColour
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
