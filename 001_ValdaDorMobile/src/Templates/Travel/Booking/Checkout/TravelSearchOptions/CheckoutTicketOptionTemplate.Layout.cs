/*
 * Builds the bordered ticket card: labels and an image that other code fills, then a list of every
 * leg of SelectedTicket, then sections for missed savings and for the penalty and change terms.
 * Each of those two sections shows only while its object is not null. Command bindings find the
 * nearest CheckoutTravelViewModel up the tree.
 */
using ValdaDor.Mobile.Controls.General;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.Converters.Travel;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.TravelSearchOptions
{
    /// <summary>
    /// Lays out the views that CheckoutTicketOptionTemplate.Legs.cs fills from the chosen
    /// ticket's first (outbound) and second (inbound) leg, and lists every leg of the ticket with the
    /// leg loader of CheckoutTicketOptionTemplate.Leg.cs.
    /// </summary>
    public partial class CheckoutTicketOptionTemplate
    {
        private Label MainVendorNameLabel, MainJourneyNumberLabel, MainNumberOfStops, MainJourneyLocationLabel,
            MainJourneyDateLabel, MainJourneyTimeRangeLabel, MainFlightTotalDurationLable,
            VendorNameLabel, JourneyNumberLabel, InboundOriginLabel, JourneyDateLabel;
        private Image VendorImageImage;
        private HorizontalLineControl BottomBorderLine;

        private sealed partial class LegTemplateLoader
        {
            internal object[] parentValues;
        }

        private void InitializeComponent()
        {
            Application.Current.Resources.TryGetValue("ValdaDor.Mobile.Controls.Card.Bordered", out var style);
            Style = (Style)style;
            Resources.Add("FlightStopConverter", new FlightStopConverter());
            Resources.Add("FlightDurationConverter", new FlightDurationConverter());

            var content = new StackLayout();
            foreach (var label in new[]
            {
                MainVendorNameLabel = new Label(), MainJourneyNumberLabel = new Label(), MainNumberOfStops = new Label(),
                MainJourneyLocationLabel = new Label(), MainJourneyDateLabel = new Label(), MainJourneyTimeRangeLabel = new Label(),
                MainFlightTotalDurationLable = new Label(), VendorNameLabel = new Label(), JourneyNumberLabel = new Label(),
                InboundOriginLabel = new Label(), JourneyDateLabel = new Label()
            })
                content.Children.Add(label);
            content.Children.Add(VendorImageImage = new Image { HeightRequest = 35, WidthRequest = 35 });
            content.Children.Add(BottomBorderLine = new HorizontalLineControl { IsVisible = false });

            var legs = new StackLayout();
            legs.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedTicket.Legs");
            var loader = new LegTemplateLoader { parentValues = new object[] { legs, content, this } };
            BindableLayout.SetItemTemplate(legs, new DataTemplate(loader.LoadDataTemplate));
            content.Children.Add(legs);

            // What the traveller must answer for the ticket: the reason a cheaper option was passed
            // over (with the cheaper options a tap away) and the ticket's change and penalty terms.
            var missedSavings = new StackLayout();
            missedSavings.SetBinding(IsVisibleProperty, new Binding("MissedSavings", converter: new NotNullValueToBoolConverter()));
            var missedSavingsTap = new TapGestureRecognizer();
            missedSavingsTap.SetBinding(TapGestureRecognizer.CommandProperty, CheckoutBinding("SelectValueForCommentClickCommand"));
            missedSavingsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MissedSavings");
            missedSavings.GestureRecognizers.Add(missedSavingsTap);
            missedSavings.Children.Add(CreateLabel("MissedSavings.Placeholder"));
            missedSavings.Children.Add(CreateLabel("MissedSavings.Value.Value"));
            missedSavings.Children.Add(CreateLabel("MissedSavings.Errors[0]"));
            var cheaperOptions = new Label { Text = "Cheaper options" };
            var cheaperOptionsTap = new TapGestureRecognizer();
            cheaperOptionsTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectMissedSavingsClickCommand");
            cheaperOptionsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            cheaperOptions.GestureRecognizers.Add(cheaperOptionsTap);
            missedSavings.Children.Add(cheaperOptions);
            content.Children.Add(missedSavings);

            var terms = new CheckBox();
            terms.SetBinding(CheckBox.IsCheckedProperty, "PenaltyAndChangeAccepted.Value", BindingMode.TwoWay);
            var termsLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { terms, CreateLabel("PenaltyAndChangeAccepted.Placeholder") } };
            termsLayout.SetBinding(IsVisibleProperty, new Binding("PenaltyAndChangeAccepted", converter: new NotNullValueToBoolConverter()));
            content.Children.Add(termsLayout);
            content.Children.Add(CreateLabel("PenaltyAndChangeAccepted.Errors[0]"));
            Content = content;

            this.SetBinding(OutboundLegProperty, "SelectedTicket.Legs[0]");
            this.SetBinding(InboundLegProperty, "SelectedTicket.Legs[1]");
        }

        private static Label CreateLabel(string path)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Ticket-level commands live on the checkout view model, not on this template's binding
        /// context, hence the ancestor search.
        /// </summary>
        private static Binding CheckoutBinding(string path) =>
            new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CheckoutTravelViewModel)));
    }
}
