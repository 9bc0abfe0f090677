using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
    /// <summary>
    /// Lays out the search of one-way and return flights from the fields of
    /// NormalFlightSearchTemplate.DestinationFields.cs and the bindings of
    /// NormalFlightSearchTemplate.Bindings.cs; the return date shows only while the search has a
    /// return leg.
    /// </summary>
    public partial class NormalFlightSearchTemplate
    {
        private void InitializeComponent()
        {
            var returnDate = CreateDateField(ReturnDateInstructionsBinding, new Binding("Context.ReturnDate"),
                new Binding("Context.ReturnDate.Value"), ReturnDateErrorsBinding, ReturnDateHasErrorsBinding);
            returnDate.SetBinding(IsVisibleProperty, "ShowReturnLeg");
            Content = new StackLayout
            {
                Children =
                {
                    CreateStartingDestinationField(),
                    CreateEndingDestinationField(),
                    CreateDateField(DepartureDateInstructionsBinding, DepartureDateBinding,
                        DepartureDateValueBinding, DepartureDateErrorsBinding, DepartureDateHasErrorsBinding),
                    returnDate
                }
            };
        }

        /// <summary>
        /// A date field: a tap on the date opens the travel date selection for that field.
        /// </summary>
        private static View CreateDateField(Binding instructions, Binding field, Binding value, Binding errors, Binding hasErrors)
        {
            var instructionsLabel = new Label();
            instructionsLabel.SetBinding(Label.TextProperty, instructions);
            var dateLabel = new Label();
            value.StringFormat = "{0:dd MMM yyyy}";
            dateLabel.SetBinding(Label.TextProperty, value);
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, SelectTravelDateClickCommandBinding);
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, field);
            dateLabel.GestureRecognizers.Add(tap);
            var errorLabel = new Label { TextColor = Color.Red };
            errorLabel.SetBinding(Label.TextProperty, new Binding(errors.Path + "[0]"));
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, hasErrors);
            return new StackLayout { Children = { instructionsLabel, dateLabel, errorLabel } };
        }
    }
}
