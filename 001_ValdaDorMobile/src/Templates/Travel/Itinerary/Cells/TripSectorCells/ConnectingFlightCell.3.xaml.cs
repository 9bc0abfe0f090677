/*
 * Builds a data template for the connecting-flight cell that shows a traveller's first and last
 * name in one label. The label's paragraph style is looked up in the cell's own resources first
 * and then in the application's.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectingFlightCell : StackLayout
    {
        private const string ParagraphStyleKey = "ValdaDor.Mobile.Controls.Label.Paragraph";

        private DataTemplate CreateTravellerNameTemplate()
        {
            return new DataTemplate(() =>
            {
                var firstNameSpan = new Span();
                firstNameSpan.SetBinding(Span.TextProperty, nameof(TravellerFare.FirstName));

                var lastNameSpan = new Span();
                // The " {0}" format puts a space before the last name, so "Ana" and "Lee" show as
                // "Ana Lee".
                lastNameSpan.SetBinding(Span.TextProperty, nameof(TravellerFare.LastName), stringFormat: " {0}");

                var travellerName = new FormattedString();
                travellerName.Spans.Add(firstNameSpan);
                travellerName.Spans.Add(lastNameSpan);

                // The style is looked up each time the template creates an item, not when the
                // template itself is built.
                var nameLabel = new Label
                {
                    Style = FindStyle(ParagraphStyleKey),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FormattedText = travellerName
                };

                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                layout.Children.Add(nameLabel);

                return layout;
            });
        }

        private Style FindStyle(string key)
        {
            // Local resources win. If the key exists but holds a non-Style value, `as` returns
            // null and application resources are never checked.
            if (Resources != null && Resources.TryGetValue(key, out var localValue))
            {
                return localValue as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue as Style;
            }

            // A null style leaves the label with its default look.
            return null;
        }
    }
}
