using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using ValdaDor.Mobile.Droid;
using Syncfusion.SfCalendar.XForms;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Controls.Buttons;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Pickers;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketOption;
using ValdaDor.Mobile.Templates.Travel.Booking.Air.FareOption;
using ValdaDor.Mobile.Templates.Travel.Booking.Air.Search;
using Syncfusion.XForms.Buttons;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// The booker opens the travel menu, starts a new booking with her profile's traveller,
    /// business unit and cost centre, searches return flights from her home airport (a search with no
    /// destination first says what is missing), and the ticket
    /// overview shows the seed's flights for each leg, which arrive over the availability hub; she
    /// picks a flight and a fare on each leg, answers the checkout summary (reason for travel, change
    /// terms, why the cheaper return flight was passed over), chooses her approver, pays with her
    /// travel card and submits: the booking is made (the booking hub reports it in the booking-success
    /// dialog, a line for each flight; the cheaper options were a tap away at checkout), waits for her approver in her pending trips, and
    /// its itinerary holds both flights. Her approver approves it, and the notification of his decision
    /// opens its itinerary. A multi-city search (JNB to CPT, then on to DUR) comes to
    /// the legs' ticket options, and its one fare through checkout to a booked trip.
    /// </summary>
    [Collection("Server")]
    public class FlightBookingJobTests
    {
        private const string Booker = "anna@valdademo.test";
        private const string BookerPassword = "Booker#2026";

        private readonly ServerFixture _server;

        public FlightBookingJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task A_booker_books_a_return_flight_from_search_through_fares_and_checkout()
        {
            var reference = Book();
            // The booked trip's total of R 3 220.00 holds its 15% VAT: R 2 800.00 and R 420.00 tax.
            lock (_server.Store.Sync)
            {
                var total = _server.Store.TravelCarts.Single(c => c.Reference == reference).Total;
                Assert.Equal((3220m, 2800m, 420m), (total.TotalIncl, total.TotalExcl, total.Tax));
            }

            // Her approver approves the trip on his travel tab; the notification of his decision,
            // tapped, opens the trip's itinerary.
            var approver = (MainActivity)SignIn(ServerFixture.Approver, ServerFixture.ApproverPassword);
            var tabs = OpenApprovals(approver);
            await ApprovalJobTests.Decide(approver, tabs.Children.Single(c => c.Title == "Travel"), reference, "approve");
            var booker = (MainActivity)SignIn(Booker, BookerPassword);
            TapNotification(booker, "Approved", "TripItineraryPage");
            Assert.True(Until(() => JobSteps.Views(Phone.CurrentPage(booker)).OfType<Label>().Any(l => l.Text == reference)), "the itinerary is not the approved trip's");
        }

        [Fact]
        public void A_booker_books_a_multi_city_trip_through_checkout()
        {
            var activity = (MainActivity)SignIn(Booker, BookerPassword);
            var search = OpenSearch(activity);
            var types = JobSteps.Views(search).OfType<SfSegmentedControl>().Single();
            Assert.True(Until(() => types.ItemsSource?.Cast<SfSegmentItem>().Any(t => t.Text == "Multi City") == true), "the search offers no Multi City");
            OnUi(() => types.SelectedIndex = types.ItemsSource.Cast<SfSegmentItem>().ToList().FindIndex(t => t.Text == "Multi City"));

            // A tap on the value under a leg's title picks it: JNB to CPT, ADD LEG, then on to DUR
            // (from CPT, where the first leg ends) on a day KR 611 flies.
            Label Field(int leg, string title) => OnUi(() => (Label)((StackLayout)JobSteps.Views(search).OfType<Label>()
                .Where(l => l.Text == title && Around(l).OfType<MultiCityFlightSearchTemplate>().Any()).ElementAt(leg).Parent).Children[1]);
            void Leg(int leg, string from, string to, DateTime day)
            {
                if (from != null)
                    JobSteps.Pick(activity, () => Tap(Field(leg, "From")), from);
                JobSteps.Pick(activity, () => Tap(Field(leg, "To")), to);
                Tap(Field(leg, "Departure date"));
                Page dialog = null;
                Assert.True(Until(() => JobSteps.Views(dialog = Phone.CurrentPage(activity)).OfType<SfCalendar>().Any()), "no calendar opened");
                OnUi(() => JobSteps.Views(dialog).OfType<SfCalendar>().Single().SelectedDate = day);
                Press(JobSteps.Views(dialog).OfType<Button>().Single(b => b.Text == "Select"));
                Assert.True(Until(() => Phone.CurrentPage(activity) == search), "the calendar did not close");
            }
            var onward = Departure.AddDays(2);
            while (onward.DayOfWeek != DayOfWeek.Monday && onward.DayOfWeek != DayOfWeek.Wednesday && onward.DayOfWeek != DayOfWeek.Friday)
                onward = onward.AddDays(1);
            Leg(0, "O.R. Tambo International (JNB)", "Cape Town International (CPT)", Departure);
            Tap(JobSteps.Views(search).OfType<Label>().Single(l => l.Text == "ADD LEG"));
            Assert.True(Until(() => Field(1, "From").Text == "Cape Town International (CPT)"), "the second leg does not start in Cape Town");
            Leg(1, null, "King Shaka International (DUR)", onward);

            // The ticket overview offers the legs' flights together, and its button leads to the
            // ticket options: KR 301 on to KR 611.
            Press(JobSteps.Views(search).OfType<Button>().Single(b => b.Text == "Search"));
            var overview = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("FlightSelectionOverviewPage", overview?.GetType().Name);
            dynamic tickets = overview.BindingContext;
            Assert.True(Until(() => (string)tickets.HeadingText == "Pick a Flight"), "no flights came: " + (string)tickets.HeadingText);
            Press(JobSteps.Views(overview).OfType<Button>().Single(b => b.Text?.Contains(" from ZAR ") == true));
            var options = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("TicketOptionSelectionPage", options?.GetType().Name);
            Assert.True(Until(() => new[] { "KR301", "KR611" }.All(flight => JobSteps.Views(options).OfType<Label>().Any(l => l.Text == flight))), "the ticket options hold no KR301 on to KR611");

            // She picks them and a fare for both legs; the checkout opens, its ticket card showing the
            // carrier's logo from the web server, and its last step and the booked trip count that
            // one fare once.
            Tap(Around(JobSteps.Views(options).OfType<Label>().First(l => l.Text == "KR301")).OfType<TicketOptionTemplate>().First());
            var fares = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("FareSelectionPage", fares?.GetType().Name);
            Tap(JobSteps.Views(fares).OfType<Label>().First(l => l.Text == "Fare 1"));
            var checkout = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Checkout(activity, checkout, "Durban visit", "4,715.00", null);
            lock (_server.Store.Sync)
                Assert.Equal(4715m, _server.Store.TravelCarts.Last(c => c.Name == "Durban visit").Total.TotalIncl);
        }

        /// <summary>Books the trip and returns its reference.</summary>
        private static string Book()
        {
            var activity = (MainActivity)SignIn(Booker, BookerPassword);
            var search = OpenSearch(activity);
            dynamic flights = search.BindingContext;
            // From is the booker's home airport (CPT) from her profile; To and the dates she picks.
            Assert.True(Until(() => (bool)flights.IsContentVisible && flights.Context.StartingDestination.Value != null), "the search shows no home airport");
            Assert.Equal("CPT", (string)flights.Context.StartingDestination.Value.Code);
            // A search with no destination says what is missing and stays on the search.
            Press(JobSteps.Views(search).OfType<Button>().Single(b => b.Text == "Search"));
            Assert.True(Until(() => Shown(search, "Select your destination Airport")), "a search with no destination shows no message");
            Assert.Equal(search, Phone.CurrentPage(activity));
            var to = JobSteps.Views(search).OfType<Entry>().Single(e => e.Placeholder == "Flying To");
            JobSteps.Pick(activity, () => Focus(to), "O.R. Tambo International (JNB)");
            Tap(JobSteps.Views(search).OfType<Label>().Single(l => l.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.CommandParameter == flights.Context.DepartureDate)));
            Page dialog = null;
            Assert.True(Until(() => JobSteps.Views(dialog = Phone.CurrentPage(activity)).OfType<SfCalendar>().Any()), "no calendar opened");
            OnUi(() => JobSteps.Views(dialog).OfType<SfCalendar>().Single().SelectedRange = new SelectionRange(Departure, Departure.AddDays(2)));
            Press(JobSteps.Views(dialog).OfType<Button>().Single(b => b.Text == "Select"));
            Assert.True(Until(() => Phone.CurrentPage(activity) == search));
            Assert.Equal(Departure, (DateTime?)flights.Context.DepartureDate.Value);

            // The availability comes over the hub, built from the schedule for the route and date.
            Press(JobSteps.Views(search).OfType<Button>().Single(b => b.Text == "Search"));
            var overview = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("FlightSelectionOverviewPage", overview?.GetType().Name);
            dynamic tickets = overview.BindingContext;
            Assert.True(Until(() => (string)tickets.HeadingText == "Pick a Flight"), "no flights came: " + (string)tickets.HeadingText);
            // Each leg offers the seed's flights on its route, priced from the cheapest fare with VAT:
            // CPT-JNB has KR 302 and PW 127 (R 1 350 + 15%).
            var legs = ((System.Collections.IEnumerable)tickets.Tickets).Cast<dynamic>().ToList();
            Assert.Equal(new[] { "CPT-JNB", "JNB-CPT" }, legs.Select(t => (string)t.Route).ToArray());
            Assert.Equal("2 flights from ZAR 1552.50", (string)legs[0].SelectButtonText);
            Assert.Contains(JobSteps.Views(overview).OfType<Button>(), b => b.Text == "2 flights from ZAR 1552.50");

            // She picks a flight on each leg, and a fare for it; the second leg's flights follow the first's fare.
            Press(JobSteps.Views(overview).OfType<Button>().First(b => b.Text == "2 flights from ZAR 1552.50"));
            foreach (var flight in new[] { "PW127", "KR301" })
            {
                var options = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
                Assert.Equal("TicketOptionSelectionPage", options?.GetType().Name);
                Tap(Around(JobSteps.Views(options).OfType<Label>().First(l => l.Text == flight)).OfType<TicketOptionTemplate>().First());
                var fares = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
                Assert.Equal("FareSelectionPage", fares?.GetType().Name);
                Tap(JobSteps.Views(fares).OfType<Label>().First(l => l.Text == "Fare 1"));
            }
            var checkout = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            // The checkout summary shows both chosen flights, and she says why the cheaper return
            // flight (PW120) was passed over. The last step totals the trip (R 1 350 + R 1 450 +
            // 15%), and Submit books it; the company's approval makes it wait for Pieter.
            Checkout(activity, checkout, "Johannesburg visit", "3,220.00", () =>
            {
                var shown = JobSteps.Views(checkout).OfType<Label>().Select(l => l.Text).ToList();
                Assert.Contains("PW127", shown);
                Assert.Contains("KR301", shown);
                // "Cheaper options" opens the missed savings, which list the cheaper PW120 (R 184.00 less); she closes them.
                Tap(JobSteps.Views(checkout).OfType<Label>().Single(l => l.Text == "Cheaper options" && OnScreen(l)));
                Page savings = null;
                Assert.True(Until(() => JobSteps.Views(savings = Phone.CurrentPage(activity)).OfType<Label>().Any(l => l.Text == "Missed Savings")), "no missed savings opened");
                Assert.Contains("184.00", JobSteps.Views(savings).OfType<Label>().Select(l => l.Text));
                Press(JobSteps.Views(savings).OfType<Button>().Single(b => b.Text == "Close"));
                Assert.True(Until(() => Phone.CurrentPage(activity) == checkout), "the missed savings do not close");
                Pick(activity, "Missed savings reason *", "Departure time");
            });
            // The booking hub then reports the trip booked, and the booking-success dialog says so;
            // its Go To Itinerary opens the booked trip with both flights.
            Page success = null;
            Assert.True(Until(() => JobSteps.Views(success = Phone.CurrentPage(activity)).OfType<Label>().Any(l => l.Text != null && l.Text.StartsWith("Trip VT") && l.Text.EndsWith(" is booked"))), "no booking-success dialog");
            // Under the title, a line for each booked flight: its number, route and departure, then its record locator.
            var texts = JobSteps.Views(success).OfType<Label>().Select(l => l.Text).SkipWhile(t => t?.StartsWith("Trip VT") != true).ToList();
            var reference = texts[0].Split(' ')[1];
            Assert.Equal(new[] { $"PW127 CPT-JNB {Departure:yyyy-MM-dd} 18:45", $"KR301 JNB-CPT {Departure.AddDays(2):yyyy-MM-dd} 06:00" },
                texts[1].Split("\r\n\r\n").Select(line => line.Substring(0, line.LastIndexOf(": ", StringComparison.Ordinal))));
            Press(JobSteps.Views(success).OfType<Button>().Single(b => b.Text == "Go To Itinerary"));
            var booked = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("TripItineraryPage", booked?.GetType().Name);
            Assert.True(Until(() => new[] { "PW127", "KR301" }.All(flight => JobSteps.Views(booked).OfType<Label>().Any(l => l.Text == flight))), "Go To Itinerary shows not the booked flights");
            OnUi(() => booked.Navigation.PopAsync());
            var menu = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("TravelMenuPage", menu?.GetType().Name);

            // The new trip waits in her pending trips, and its itinerary holds both flights.
            Tap(JobSteps.Views(menu).OfType<MenuButtonControl>().Single(m => m.Title == "My Trips"));
            var trips = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("MyTripsPage", trips?.GetType().Name);
            Assert.True(Until(() => JobSteps.Views(trips).OfType<Label>().Any(l => l.Text == "Johannesburg visit")), "the pending trips list no Johannesburg visit");
            Tap(JobSteps.Views(trips).OfType<Label>().First(l => l.Text == "Johannesburg visit"));
            var itinerary = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("TripItineraryPage", itinerary?.GetType().Name);
            Assert.True(Until(() => new[] { "PW127", "KR301" }.All(flight => JobSteps.Views(itinerary).OfType<Label>().Any(l => l.Text == flight))), "the itinerary shows not both flights");
            return reference;
        }

        // The checkout summary asks for a trip name; she gives it and the reason for travel, accepts
        // each ticket's change terms and answers what else the summary asks, and Next leaves it for
        // the compliance step. There she chooses her travel approver, payment takes her travel card,
        // the last step shows the grand total, and Submit books the trip, which waits for approval.
        private static void Checkout(MainActivity activity, Page checkout, string name, string total, Action summary)
        {
            Assert.Equal("CheckoutTravelPage", checkout?.GetType().Name);
            Assert.True(Until(() => JobSteps.Views(checkout).OfType<Entry>().Any(e => e.Placeholder == "Trip Name" && OnScreen(e))), "checkout shows no trip name");
            var tripName = JobSteps.Views(checkout).OfType<Entry>().Single(e => e.Placeholder == "Trip Name");
            Type(tripName, name);
            Pick(activity, "Reason for travel *", "Client meeting");
            foreach (var box in JobSteps.Views(checkout).OfType<CheckBox>())
                OnUi(() => box.IsChecked = true);
            summary?.Invoke();
            Press(JobSteps.Views(checkout).OfType<Button>().Single(b => b.Text == "Next"));
            Assert.True(Until(() => !OnScreen(tripName)), "the summary does not pass");

            Assert.True(Until(() => JobSteps.Views(checkout).OfType<Syncfusion.XForms.TextInputLayout.SfTextInputLayout>()
                .Any(l => l.Hint.StartsWith("Travel approver") && OnScreen(l))), "the compliance step asks for no approver");
            var approver = JobSteps.Views(checkout).OfType<Syncfusion.XForms.TextInputLayout.SfTextInputLayout>().Single(l => l.Hint.StartsWith("Travel approver"));
            JobSteps.Pick(activity, () => Tap(approver), "Pieter van Wyk");
            Press(JobSteps.Views(checkout).OfType<Button>().Single(b => b.Text == "Next"));
            Assert.True(Until(() => Shown(checkout, "************5559")), "payment shows no travel card");
            Press(JobSteps.Views(checkout).OfType<Button>().Single(b => b.Text == "Next"));
            Assert.True(Until(() => Shown(checkout, total)), "the last step shows no grand total of " + total);
            Press(JobSteps.Views(checkout).OfType<Button>().Single(b => b.Text == "Submit"));
            Assert.True(Until(() => PageDialogs.Shown.Any(d => d.Message == "This booking is pending approval")), "the booking was not made");
        }

        // The travel menu's Book Trip starts a booking with her profile's traveller, business unit
        // and cost centre, and its Flight opens the flight search.
        private static Page OpenSearch(MainActivity activity)
        {
            var main = (TabbedPage)activity.LoadedApplication.MainPage;
            OnUi(() => main.CurrentPage = main.Children.Single(c => ((NavigationPage)c).RootPage.GetType().Name == "TravelMenuPage"));
            var travel = ((NavigationPage)main.CurrentPage).CurrentPage;
            var bookTrip = JobSteps.Views(travel).OfType<MenuButtonControl>().Single(m => m.Title == "Book Trip");
            Assert.True(Until(() => bookTrip.IsVisible), "the travel menu shows no Book Trip");
            Tap(bookTrip);

            var booking = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("NewBookingPage", booking?.GetType().Name);
            dynamic newBooking = booking.BindingContext;
            Assert.True(Until(() => (bool)newBooking.CanContinue), "the booking has no traveller, business unit or cost centre");
            Tap(JobSteps.Views(booking).OfType<Label>().Single(l => l.Text == "Flight"));

            var search = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("SearchFlightsPage", search?.GetType().Name);
            return search;
        }

        private static bool Shown(Page page, string text) =>
            JobSteps.Views(page).OfType<Label>().Any(l => l.Text == text && OnScreen(l));

        // A touch on an entry focuses it, as the platform's renderer does.
        private static void Focus(VisualElement view) => OnUi(() => view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true));

        private static readonly DateTime Departure = DateTime.Today.AddDays(10);

        // Taps the field that reads the label and picks the value in the picker it opens.
        private static void Pick(MainActivity activity, string label, string value)
        {
            var field = JobSteps.Views(Phone.CurrentPage(activity)).OfType<Label>().Single(l => l.Text == label);
            JobSteps.Pick(activity, () => Tap(field), value);
        }
    }
}
