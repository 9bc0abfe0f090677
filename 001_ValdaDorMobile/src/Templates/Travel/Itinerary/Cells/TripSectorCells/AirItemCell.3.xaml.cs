/*
 * Builds a passenger-name row: a filling StackLayout holding one label whose formatted text joins
 * bound FirstName and LastName values. The label's paragraph style is looked up in this cell's own
 * resources first, then application-wide.
 */
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirItemCell : StackLayout
    {
        private const string ParagraphLabelStyleKey = "ValdaDor.Mobile.Controls.Label.Paragraph";

        /// <summary>
        /// Each call builds a fresh layout. The bindings set no source, so they resolve against
        /// whatever BindingContext the returned layout inherits once placed.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var label = new Label
            {
                Style = FindStyle(ParagraphLabelStyleKey),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var firstNameSpan = new Span();
            firstNameSpan.SetBinding(Span.TextProperty, new Binding("FirstName"));

            var lastNameSpan = new Span();
            // The format puts a space before the last name, so "Ada" and "Lovelace" render as "Ada
            // Lovelace".
            lastNameSpan.SetBinding(Span.TextProperty, new Binding("LastName", stringFormat: " {0}"));

            var formattedString = new FormattedString { Spans = { firstNameSpan, lastNameSpan } };
            label.FormattedText = formattedString;

            layout.Children.Add(label);
            return layout;
        }

        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var localStyle))
            {
                return (Style)localStyle;
            }

            // Fallback when the cell has no local style. The application dictionary's indexer
            // throws if the key is absent there too.
            return (Style)Application.Current.Resources[key];
        }
    }
}
