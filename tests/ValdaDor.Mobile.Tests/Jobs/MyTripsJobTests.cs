using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PhoneHost;
using Plugin.PushNotification;
using ValdaDor.Mobile.Controls.Buttons;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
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
    /// row for each booked item. When the server tells her that the trip's transfer was updated, a
    /// tap on the notification opens the transfer's progress, named after its drop-off.
    /// </summary>
    [Collection("Server")]
    public class MyTripsJobTests
    {
        private readonly ServerFixture _server;

        public MyTripsJobTests(ServerFixture server) => _server = server;

        [Fact]
        public void A_traveller_opens_her_upcoming_trip_and_sees_its_itinerary()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var travel = TapThrough(activity, Phone.CurrentPage(activity), "TRAVEL");
            var myTrips = JobSteps.Views(travel).OfType<MenuButtonControl>().Single(m => m.Title == "My Trips");
            Assert.True(Until(() => myTrips.IsVisible), "the travel menu shows no My Trips");
            Tap(myTrips);
            var trips = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("MyTripsPage", trips?.GetType().Name);

            var upcoming = JobSteps.Views(trips).OfType<CollectionView>().First();
            object trip = null;
            Assert.True(Until(() => (trip = OnUi(() => upcoming.ItemsSource?.Cast<dynamic>().FirstOrDefault(t => (string)t.CartName == "Cape Town client visit"))) != null), "the upcoming trips list no Cape Town client visit");
            // A tap on the trip's row selects it.
            OnUi(() => upcoming.SelectedItem = trip);
            var itinerary = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("TripItineraryPage", itinerary?.GetType().Name);
            var list = JobSteps.Views(itinerary).OfType<ListView>().Single();
            Assert.True(Until(() => OnUi(() => list.TemplatedItems.Count) == 3), "the itinerary shows no flight, hotel and transfer");
            // One row for each booked item, in the order of the trip: the hotel from the arrival day,
            // the flight, the transfer from the airport.
            var rows = OnUi(() => Enumerable.Range(0, list.TemplatedItems.Count).Select(i => ((object)((dynamic)list.TemplatedItems[i].BindingContext).Sector.Type).ToString()).ToList());
            Assert.Equal(new[] { "Hotel", "Air", "Transfer" }, rows);
            Assert.DoesNotContain(PageDialogs.Shown, d => d.Page == itinerary);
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
