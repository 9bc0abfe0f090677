using System;
using System.Globalization;
using Syncfusion.XForms.Cards;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Converters.Interactions
{
    /// <summary>
    /// Turns a card tap into the tapped card's data so the screen logic gets the item and not the
    /// event.
    /// </summary>
    public class HomeCarouselEventArgsConverter : IValueConverter
    {
        /// <summary>
        /// Converts the tapped event arguments into the binding context of the tapped card.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both messages mention ItemTappedEventArgs, but the checks are for TappedEventArgs
            // and then for an SfCardView parameter.
            if (!(value is TappedEventArgs tappedEventArgs)) throw new ArgumentException("Expected value to be of type ItemTappedEventArgs", nameof(value));
            // The tap must carry the card view itself as its parameter. Any other parameter,
            // including null, throws.
            if (!(tappedEventArgs.Parameter is SfCardView sfCardView)) throw new ArgumentException("Expected value to be of type ItemTappedEventArgs", "itemTappedEventArgs");
            // The result can be null if the card has no binding context.
            return sfCardView.BindingContext;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
