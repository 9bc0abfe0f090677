/*
 * Maps a type step status to a background colour from step resource keys. Open, locked, coming
 * soon and unavailable each have one colour, read once per converter instance. Null, non-status
 * input and any other enum value give the open colour.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Steps
{
    public class TypeStepStatusBackgroundColourValueConverter : IValueConverter
    {
        private readonly Color _comingSoonColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Step.ComingSoon");
        private readonly Color _lockColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Step.Locked");
        private readonly Color _unavailableColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Step.Unavailable");
        private readonly Color _openColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Step.Complete");
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a value of another type takes the open colour, the same result as an
            // unmatched enum value.
            if (!(value is TypeStepStatusType status))
                return _openColour;

            // The discard arm catches any TypeStepStatusType value without its own arm, so the
            // expression always yields a colour.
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
