/*
 * Supplies a two-colour gradient brush for each cart step status. The constructor builds all four
 * brushes up front from resource colours, and Convert only picks one of them. Null, non-status
 * input and any enum value outside the four cases get the open gradient. Because the same brush
 * objects are handed out on every call, all targets bound through one converter instance share
 * them.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Steps
{
    public class CartStepStatusGradientColourValueConverter : IValueConverter
    {
        /// <summary>
        /// Filled only in the constructor and never replaced. Every call for the same status
        /// returns the same brush object, not a fresh copy.
        /// </summary>
        private readonly SfLinearGradientBrush _completeGradient;
        private readonly SfLinearGradientBrush _errorGradient;
        private readonly SfLinearGradientBrush _lockGradient;
        private readonly SfLinearGradientBrush _openGradient;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a differently typed value gets the open gradient, so a step without a status
            // is drawn as open.
            if (!(value is CartStepStatusType status))
                return _openGradient;

            switch (status)
            {
                case CartStepStatusType.Open:
                    return _openGradient;
                case CartStepStatusType.Complete:
                    return _completeGradient;
                case CartStepStatusType.Locked:
                    return _lockGradient;
                case CartStepStatusType.Error:
                    return _errorGradient;
                default:
                    return _openGradient;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds the four brushes the same way. Each runs diagonally from start point (0,0) to end
        /// point (1,1) and has two stops: a primary colour at offset 0 and a lighter companion at
        /// offset 1. The stop colours are read from resources here, so a resource change afterwards
        /// does not alter brushes already built.
        /// </summary>
        public CartStepStatusGradientColourValueConverter()
        {
            // The complete gradient goes from the primary green at one corner to the light green
            // at the opposite corner.
            _completeGradient = new SfLinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1),
                GradientStops = new GradientStopCollection
                {
                    new SfGradientStop
                    {
                        Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary"), Offset = 0
                    },
                    new SfGradientStop
                    {
                        Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenLight"), Offset = 1
                    }
                }
            };

            // Crimson fades to the lighter crimson along the same diagonal as the other brushes.
            _errorGradient = new SfLinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1),
                GradientStops = new GradientStopCollection
                {
                    new SfGradientStop {Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Crimson"), Offset = 0},
                    new SfGradientStop {Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.CrimsonLight"), Offset = 1}
                }
            };

            // The locked gradient blends two grey shades.
            _lockGradient = new SfLinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1),
                GradientStops = new GradientStopCollection
                {
                    new SfGradientStop {Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Grey40"), Offset = 0},
                    new SfGradientStop {Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Grey50"), Offset = 1}
                }
            };

            // The open gradient, primary blue to light blue, is also the fallback for unmatched
            // input.
            _openGradient = new SfLinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1),
                GradientStops = new GradientStopCollection
                {
                    new SfGradientStop {Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.BluePrimary"), Offset = 0},
                    new SfGradientStop {Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.BlueLight"), Offset = 1}
                }
            };
        }
    }
}
