using System;
using System.Linq;
using PhoneHost;
using ValdaDor.Mobile.Controls.Buttons;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// A traveller walks from home to the travel menu and on to My Trips. The page loads its trips
    /// twice on the way in (when it is created and when it is navigated to from the travel menu);
    /// on the app's one UI thread the loads run in turn and the page comes to its content.
    /// </summary>
    [Collection("Server")]
    public class MyTripsWalkTests
    {
        [Fact]
        public void A_traveller_walks_from_home_through_travel_to_her_trips()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var home = Phone.CurrentPage(activity);
            Assert.True(Until(() => JobSteps.Views(home).OfType<Label>().Any(l => l.Text == "TRAVEL")), "home shows no travel tile");
            Tap(JobSteps.Views(home).OfType<Label>().First(l => l.Text == "TRAVEL"));
            Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name == "TravelMenuPage"), "the travel menu did not open");

            var travel = Phone.CurrentPage(activity);
            var myTrips = JobSteps.Views(travel).OfType<MenuButtonControl>().Single(m => m.Title == "My Trips");
            Assert.True(Until(() => myTrips.IsVisible), "the travel menu shows no My Trips");
            Tap(myTrips);
            var trips = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("MyTripsPage", trips?.GetType().Name);
            dynamic page = trips.BindingContext;
            Assert.True(Until(() => (bool)page.IsContentVisible), "My Trips did not come to its content");
            Assert.Equal("My Trips", OnUi(() => trips.Title));
            Assert.Contains(OnUi(() => trips.ToolbarItems.ToList()), t => t.Text == "Refresh");
            Assert.DoesNotContain(PageDialogs.Shown, d => d.Page == trips);
        }
    }
}
