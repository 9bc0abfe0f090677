/*
 * The leg loader builds one view per multi-city leg: three tappable fields (From, To and Departure
 * date), each with its first error under it, and a Remove button. Each leg's binding context is
 * the leg item. Commands are found by searching up the visual tree for the nearest
 * SearchFlightsViewModel binding context, and each command receives the leg's field or its
 * SegmentGuid.
 */
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
    /// <summary>
    /// The name the template gives itself and the loader of one leg of a multi-city search, both
    /// used by the code build in MultiCityFlightSearchTemplate.Layout.cs.
    /// </summary>
    public partial class MultiCityFlightSearchTemplate
    {
        private MultiCityFlightSearchTemplate MultiCitySearchParent;

        /// <summary>
        /// Builds the view of one leg; its binding context is the leg's SearchFlightsContext and its
        /// commands come from the SearchFlightsViewModel of the page.
        /// </summary>
        private sealed class LegTemplateLoader
        {
            internal MultiCityFlightSearchTemplate root;
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var leg = new StackLayout { Spacing = 5 };
                // The field path is also the command parameter, so one SelectAirportClickCommand
                // serves both From and To and gets the field object it should fill.
                leg.Children.Add(createField("From", "StartingDestination", "Value.DisplayValue", nameof(SearchFlightsViewModel.SelectAirportClickCommand)));
                leg.Children.Add(createField("To", "EndingDestination", "Value.DisplayValue", nameof(SearchFlightsViewModel.SelectAirportClickCommand)));
                leg.Children.Add(createField("Departure date", "DepartureDate", "Value", nameof(SearchFlightsViewModel.SelectTravelDateClickCommand), "{0:dd MMM yyyy}"));

                var removeButton = new Button { Text = "Remove leg" };
                removeButton.SetBinding(Button.CommandProperty, viewModelBinding(nameof(SearchFlightsViewModel.RemoveMultiCityLegClickCommand)));
                // The leg's SegmentGuid tells the shared remove command which leg to drop.
                removeButton.SetBinding(Button.CommandParameterProperty, "SegmentGuid");
                leg.Children.Add(removeButton);
                return leg;
            }

            private static View createField(string title, string fieldPath, string valuePath, string commandName, string format = null)
            {
                var titleLabel = new Label { Text = title };
                var valueLabel = new Label();
                // The path is the field joined with its value path. "StartingDestination" and
                // "Value.DisplayValue" give "StartingDestination.Value.DisplayValue".
                valueLabel.SetBinding(Label.TextProperty, $"{fieldPath}.{valuePath}", stringFormat: format);
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, viewModelBinding(commandName));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, fieldPath);
                valueLabel.GestureRecognizers.Add(tap);
                var errorLabel = new Label { TextColor = Color.Red };
                // Only the first error is shown, and the label shows only while HasErrors is true.
                errorLabel.SetBinding(Label.TextProperty, $"{fieldPath}.Errors[0]");
                errorLabel.SetBinding(VisualElement.IsVisibleProperty, $"{fieldPath}.HasErrors");
                return new StackLayout { Spacing = 0, Children = { titleLabel, valueLabel, errorLabel } };
            }

            private static Binding viewModelBinding(string path)
            {
                // The leg's own binding context is the leg, so a plain path would miss the
                // commands. This relative source walks up to the first ancestor whose binding
                // context is a SearchFlightsViewModel.
                return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(SearchFlightsViewModel)));
            }
        }
    }
}
