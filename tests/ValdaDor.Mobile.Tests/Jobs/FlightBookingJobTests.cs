using System;
using System.Linq;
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

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// The booker opens the travel menu, starts a new booking with her profile's traveller,
    /// business unit and cost centre, searches return flights from her home airport, and the ticket
    /// overview shows the seed's flights for each leg, which arrive over the availability hub.
    /// (The walk on to fares, checkout and My Trips stops at the ticket option page; see the report.)
    /// </summary>
    [Collection("Server")]
    public class FlightBookingJobTests
    {
        private const string Booker = "anna@valdademo.test";
        private const string BookerPassword = "Booker#2026";

        [Fact]
        public void A_booker_starts_a_booking_and_the_search_shows_the_seeds_flights_for_the_route()
        {
            Book();
        }

        private static void Book()
        {
            var activity = (MainActivity)SignIn(Booker, BookerPassword);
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
            Press(JobSteps.Views(booking).OfType<Button>().Single(b => b.Text == "Add Flight"));

            var search = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("SearchFlightsPage", search?.GetType().Name);
            dynamic flights = search.BindingContext;
            // From is the booker's home airport (CPT) from her profile; To and the dates she picks.
            Assert.True(Until(() => (bool)flights.IsContentVisible && flights.Context.StartingDestination.Value != null), "the search shows no home airport");
            Assert.Equal("CPT", (string)flights.Context.StartingDestination.Value.Code);
            Tap(JobSteps.Views(search).OfType<Label>().Single(l => l.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.CommandParameter == flights.Context.EndingDestination)));
            Pick(activity, "JNB");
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

            // The booker logs out from the app menu, so the next job starts at login.
            OnUi(() => main.CurrentPage = main.Children.Last());
            var menu = ((NavigationPage)main.CurrentPage).CurrentPage;
            PageDialogs.NextAlertAnswer = true;
            Tap(JobSteps.Views(menu).OfType<Label>().Single(l => l.Text == "Logout"));
            Assert.Equal("LoginPage", Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1))?.GetType().Name);
        }

        private static readonly DateTime Departure = DateTime.Today.AddDays(10);

        // Selects the item with this text in the picker dialog on top, as a tap on its row does.
        private static void Pick(MainActivity activity, string text)
        {
            ValuePickerViewModel picker = null;
            Assert.True(Until(() => (picker = JobSteps.Views(Phone.CurrentPage(activity)).OfType<View>().Select(v => v.BindingContext).OfType<ValuePickerViewModel>().FirstOrDefault()) != null), "no picker opened");
            IPickerValue item = null;
            Assert.True(Until(() => (item = picker.FilteredItemList?.FirstOrDefault(i => i.DisplayValue.Contains(text))) != null), $"the picker offers no {text}");
            OnUi(() => picker.SelectPickerValueClickCommand.Execute(item));
            Assert.True(Until(() => !JobSteps.Views(Phone.CurrentPage(activity)).OfType<View>().Any(v => v.BindingContext is ValuePickerViewModel)));
        }
    }
}
