/*
 * Signs in, selects the tab whose navigation root is the travel menu, taps the label inside its
 * rewards booking button and waits for the rewards web page. The URL the web view is given is then
 * fetched with a new HttpClient, and the page returned must name the traveller, so the URL alone
 * must carry who is signed in.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PhoneHost;
using ValdaDor.Mobile.Controls.Buttons;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xunit;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// The travel menu's rewards booking opens the company's rewards site for the signed-in user in
    /// the app's web view.
    /// </summary>
    [Collection("Server")]
    public class RewardsJobTests
    {
        [Fact]
        public async Task A_user_opens_the_rewards_booking_site_signed_in_as_herself()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var main = (TabbedPage)activity.LoadedApplication.MainPage;
            // Single throws unless exactly one tab has the travel menu at its root; each child is
            // cast to NavigationPage.
            OnUi(() => main.CurrentPage = main.Children.Single(c => ((NavigationPage)c).RootPage.GetType().Name == "TravelMenuPage"));
            var travel = ((NavigationPage)main.CurrentPage).CurrentPage;
            var rewards = JobSteps.Views(travel).OfType<MenuButtonControl>().Single(m => m.Title == "Book Rewards Travel");
            Assert.True(Until(() => rewards.IsVisible), "the travel menu shows no rewards booking");
            // The tap goes to the button's first label, not to the button itself.
            Tap(JobSteps.Views(rewards).OfType<Label>().First());
            var page = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("RewardsBookNowWebPage", page?.GetType().Name);
            var web = JobSteps.Views(page).OfType<WebView>().Single();
            Assert.True(Until(() => web.Source is UrlWebViewSource), "the web view shows nothing");
            // A new HttpClient shares no cookies with the web view, so the name can come only from
            // the URL.
            var site = await new HttpClient().GetStringAsync(((UrlWebViewSource)web.Source).Url);
            // The fetched page must contain the traveller's first name.
            Assert.Contains("Thandi", site);
        }
    }
}
