/*
 * Supplies the Xamarin.Forms bindings for the flight search view, each a path resolved against the
 * view's binding context. The ending destination and the departure and return dates are reached
 * under Context, where each exposes a value together with its errors, instructions, placeholder or
 * validation command. Each property is expression-bodied, so every read builds a fresh Binding
 * object.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
    public partial class NormalFlightSearchTemplate : ContentView
    {
        /// <summary>
        /// Binds to the display text of the destination's value rather than to the value itself.
        /// </summary>
        private static Binding EndingDestinationTextBinding =>
            new Binding("Context.EndingDestination.Value.DisplayValue");

        private static Binding EndingDestinationValidationCommandBinding =>
            new Binding("Context.EndingDestination.ValidationCommand");

        private static Binding DepartureDateErrorsBinding =>
            new Binding("Context.DepartureDate.Errors");

        private static Binding DepartureDateHasErrorsBinding =>
            new Binding("Context.DepartureDate.HasErrors");

        private static Binding DepartureDateInstructionsBinding =>
            new Binding("Context.DepartureDate.Instructions");

        private static Binding DepartureDatePlaceholderBinding =>
            new Binding("Context.DepartureDate.Placeholder");

        /// <summary>
        /// Unlike the others, this path has no Context prefix, so the command is looked up directly
        /// on the binding context.
        /// </summary>
        private static Binding SelectTravelDateClickCommandBinding =>
            new Binding("SelectTravelDateClickCommand");

        /// <summary>
        /// Binds the whole departure date field object, whereas DepartureDateValueBinding binds
        /// only its Value.
        /// </summary>
        private static Binding DepartureDateBinding =>
            new Binding("Context.DepartureDate");

        private static Binding DepartureDateValueBinding =>
            new Binding("Context.DepartureDate.Value");

        private static Binding DepartureDateValidationCommandBinding =>
            new Binding("Context.DepartureDate.ValidationCommand");

        private static Binding ReturnDateErrorsBinding =>
            new Binding("Context.ReturnDate.Errors");

        private static Binding ReturnDateHasErrorsBinding =>
            new Binding("Context.ReturnDate.HasErrors");

        private static Binding ReturnDateInstructionsBinding =>
            new Binding("Context.ReturnDate.Instructions");

        private static Binding ReturnDatePlaceholderBinding =>
            new Binding("Context.ReturnDate.Placeholder");
    }
}
