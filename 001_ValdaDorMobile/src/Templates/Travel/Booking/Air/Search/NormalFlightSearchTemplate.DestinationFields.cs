/*
 * Builds the airport-picker fields for the flight search view, one stacked field per destination.
 * Each field binds its instructions, selected airport, placeholder, validation command and errors
 * to paths under Context.StartingDestination or Context.EndingDestination on whatever binding
 * context the view receives. Focusing the entry sends that destination to the airport-selection
 * command.
 */
using SkiaSharp.Views.Forms;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NormalFlightSearchTemplate : ContentView
    {
        public NormalFlightSearchTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The destinationPath argument is spliced into every binding path, so it must match a
        /// property under Context. None of the bindings resolve until a binding context reaches the
        /// returned layout.
        /// </summary>
        private static View CreateDestinationField(string destinationPath)
        {
            var instructionsLabel = new Label();
            instructionsLabel.SetBinding(Label.TextProperty, $"Context.{destinationPath}.Instructions");

            // Read-only means the text changes only through the binding to the chosen airport's
            // DisplayValue, never by typing.
            var airportEntry = new Entry { IsReadOnly = true };
            airportEntry.SetBinding(Entry.TextProperty, $"Context.{destinationPath}.Value.DisplayValue");
            airportEntry.SetBinding(Entry.PlaceholderProperty, $"Context.{destinationPath}.Placeholder");

            // Focusing the entry acts as a tap. The command parameter is the whole destination
            // object, not its value.
            var selectAirportBehavior = new EventToCommandBehavior { EventName = nameof(Entry.Focused) };
            selectAirportBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(SearchFlightsViewModel.SelectAirportClickCommand));
            selectAirportBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, $"Context.{destinationPath}");
            airportEntry.Behaviors.Add(selectAirportBehavior);

            // The text changes only when a new airport is bound, so validation runs after each
            // selection.
            var validationBehavior = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            validationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, $"Context.{destinationPath}.ValidationCommand");
            airportEntry.Behaviors.Add(validationBehavior);

            var errorLabel = new Label { TextColor = Color.Red };
            // Only the first error is shown. Visibility follows HasErrors, which hides the label
            // when the Errors list is empty.
            errorLabel.SetBinding(Label.TextProperty, $"Context.{destinationPath}.Errors[0]");
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, $"Context.{destinationPath}.HasErrors");

            return new StackLayout
            {
                Children = { instructionsLabel, airportEntry, errorLabel }
            };
        }

        /// <summary>
        /// Passes the starting-destination property name into the shared field builder.
        /// </summary>
        private static View CreateStartingDestinationField()
        {
            return CreateDestinationField("StartingDestination");
        }

        private static View CreateEndingDestinationField()
        {
            return CreateDestinationField("EndingDestination");
        }
    }
}
