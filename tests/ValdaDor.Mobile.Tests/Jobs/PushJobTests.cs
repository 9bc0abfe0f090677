using System;
using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using Plugin.PushNotification;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xunit;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// A push notification that the user taps, or a link to the company's web server that she opens
    /// on her phone, takes her to the page its app link names; a link the app does not know opens
    /// in its web page manager.
    /// </summary>
    [Collection("Server")]
    public class PushJobTests
    {
        private readonly ServerFixture _server;

        public PushJobTests(ServerFixture server) => _server = server;

        [Fact]
        public void A_tapped_push_notification_opens_the_page_of_its_app_link()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            Assert.True(OnUi(() => PushNotificationManager.Open(new Dictionary<string, object>
            {
                ["Id"] = "7", ["category"] = "General", ["AppLink"] = "MyProfile/Signature"
            })));
            Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name == "ViewSignaturePage"), "the push did not open the signature page, but " + Phone.CurrentPage(activity)?.GetType().Name);
        }

        [Fact]
        public void A_link_to_the_web_server_opens_its_page_in_the_app()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var app = activity.LoadedApplication;
            var server = _server.Configuration.ValdaDorDomain;
            OnUi(() => app.SendOnAppLinkRequestReceived(new Uri(server + "MyProfile/Signature")));
            Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name == "ViewSignaturePage"), "the link did not open the signature page");

            OnUi(() => app.SendOnAppLinkRequestReceived(new Uri(server + "Help/Travel")));
            Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name == "WebPageManager"), "the link did not open the web page manager");
            var web = JobSteps.Views(Phone.CurrentPage(activity)).OfType<WebView>().Single();
            Assert.True(Until(() => (web.Source as UrlWebViewSource)?.Url == server + "Help/Travel"), "the web page manager shows another page");
        }
    }
}
