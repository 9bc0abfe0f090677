/*
 * Builds in code the template that shows one guest inside a hotel cell. Each guest becomes a
 * vertical layout holding one bold label bound to the item's FirstName and LastName. The label
 * style is looked up in the cell's own resources first, then in the application's.
 */
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    public partial class HotelItemCell : StackLayout
    {
        private DataTemplate CreateGuestTemplate()
        {
            // Passing the method as the factory means each item gets its own new layout and
            // bindings.
            return new DataTemplate(LoadGuestTemplate);
        }

        private object LoadGuestTemplate()
        {
            var guestLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var nameLabel = new Label
            {
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var formattedName = new FormattedString();

            var firstNameSpan = new Span();
            firstNameSpan.SetBinding(Span.TextProperty, new Binding("FirstName"));
            formattedName.Spans.Add(firstNameSpan);

            var lastNameSpan = new Span();
            // The format puts a space before the last name, so FirstName "Ana" and LastName "Ruiz"
            // read "Ana Ruiz".
            lastNameSpan.SetBinding(Span.TextProperty, new Binding("LastName", stringFormat: " {0}"));
            formattedName.Spans.Add(lastNameSpan);

            nameLabel.FormattedText = formattedName;

            guestLayout.Children.Add(nameLabel);
            return guestLayout;
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // Reached when the cell has no resources or lacks the key.
            return Application.Current.Resources[key];
        }
    }
}
