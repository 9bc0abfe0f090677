using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PhoneHost;
using Plugin.PushNotification;
using ValdaDor.Mobile.Controls.Buttons;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// A traveller opens her trips from the travel menu; the upcoming tab lists the trip the server
    /// holds for her (a flight, a hotel and a transfer), and a tap on it opens its itinerary with a
    /// row for each booked item; a tap on the transfer's row opens its progress. When the server
    /// tells her that the trip's transfer was updated, a tap on the notification opens the
    /// transfer's progress, named after its drop-off. A trip she has travelled shows under past.
    /// </summary>
    [Collection("Server")]
    public class MyTripsJobTests
    {
        private readonly ServerFixture _server;

        public MyTripsJobTests(ServerFixture server) => _server = server;

        [Fact]
        public void A_traveller_opens_her_upcoming_trip_and_sees_its_itinerary()
        {
            var (activity, trips) = OpenMyTrips();

            // Each row reads its trip's name; a tap on the row opens the trip's itinerary.
            Assert.True(Until(() => JobSteps.Views(trips).OfType<Label>().Any(l => l.Text == "Cape Town client visit")), "the upcoming trips show no Cape Town client visit");
            Tap(JobSteps.Views(trips).OfType<Label>().First(l => l.Text == "Cape Town client visit"));
            var itinerary = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("TripItineraryPage", itinerary?.GetType().Name);
            // The trip's card reads its reference and reason for travel; below it, a row for each
            // booked item: the hotel, the flight, the transfer.
            Label Shown(string text) => JobSteps.Views(itinerary).OfType<Label>().FirstOrDefault(l => l.Text == text);
            Assert.True(Until(() => Shown("Arrivals hall") != null), "the itinerary shows no transfer");
            Assert.All(new[] { "VT1001", "Client meeting", "Waterfront Harbour Hotel", "KR301" }, text => Assert.NotNull(Shown(text)));
            Assert.DoesNotContain(PageDialogs.Shown, d => d.Page == itinerary);

            // A tap on the transfer's row opens its progress, named after its drop-off.
            Tap(Shown("Arrivals hall"));
            var progress = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("TransferProgressPage", progress?.GetType().Name);
            Assert.True(Until(() => OnUi(() => progress.Title) == "Transfer to V&A Waterfront"), "the progress page names no drop-off");
        }

        [Fact]
        public void A_traveller_sees_her_past_trip_under_past()
        {
            TravelCart past;
            lock (_server.Store.Sync)
            {
                var trip = _server.Store.TravelCarts.Single(c => c.Name == "Cape Town client visit");
                var id = _server.Store.NextId();
                past = new TravelCart { Id = id, Guid = Guid.NewGuid(), Reference = "VT" + id, Name = "Durban roadshow", User = trip.User, Travellers = trip.Travellers, Status = trip.Status,
                    DateCreated = DateTime.Today.AddDays(-30), LastTravelDate = DateTime.Today.AddDays(-20), Items = new List<TravelCartItem>() };
                _server.Store.TravelCarts.Add(past);
            }
            try
            {
                var (_, trips) = OpenMyTrips();
                Assert.True(Until(() => JobSteps.Views(trips).OfType<Label>().Any(l => l.Text == "Durban roadshow" && OnScreen(l))), "the past trips show no Durban roadshow");
            }
            finally
            {
                lock (_server.Store.Sync)
                    _server.Store.TravelCarts.Remove(past);
            }
        }

        // She signs in and opens My Trips from the travel menu.
        private static (MainActivity, Page) OpenMyTrips()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var travel = TapThrough(activity, Phone.CurrentPage(activity), "TRAVEL");
            var myTrips = JobSteps.Views(travel).OfType<MenuButtonControl>().Single(m => m.Title == "My Trips");
            Assert.True(Until(() => myTrips.IsVisible), "the travel menu shows no My Trips");
            Tap(myTrips);
            var trips = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("MyTripsPage", trips?.GetType().Name);
            return (activity, trips);
        }

        [Fact]
        public void A_tapped_transfer_update_opens_the_transfers_progress()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var trip = _server.Store.TravelCarts.Single(c => c.Name == "Cape Town client visit");
            var transfer = trip.Items.OfType<TransferCartItem>().Single();
            Assert.True(OnUi(() => PushNotificationManager.Open(new Dictionary<string, object>
            {
                ["Id"] = "8", ["category"] = "General", ["AppLink"] = "Travel/Itinerary/Transfer/Update?Guid=" + trip.Guid,
                ["Properties"] = JsonConvert.SerializeObject(new { CartGuid = trip.Guid, CartItemNumber = (int)transfer.ItemNumber, TransferUpdateId = (int)transfer.ItemNumber })
            })));
            var progress = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(2));
            Assert.Equal("TransferProgressPage", progress?.GetType().Name);
            Assert.True(Until(() => OnUi(() => progress.Title) == "Transfer to V&A Waterfront"), "the progress page names no drop-off");
            Assert.DoesNotContain(PageDialogs.Shown, d => d.Page == progress);

            // The same update as a link to the web server opens its progress too.
            var link = $"{_server.Configuration.ValdaDorDomain}Travel/Itinerary/Transfer/Update?Guid={trip.Guid}&ItemNumber={transfer.ItemNumber}&TransferUpdateId={transfer.ItemNumber}";
            OnUi(() => activity.LoadedApplication.SendOnAppLinkRequestReceived(new Uri(link)));
            Page linked = null;
            Assert.True(Until(() => (linked = Phone.CurrentPage(activity)) != progress && linked.Title == "Transfer to V&A Waterfront"), "the link opens no transfer progress");
            Assert.DoesNotContain(PageDialogs.Shown, d => d.Page == linked);
        }
    }
}
