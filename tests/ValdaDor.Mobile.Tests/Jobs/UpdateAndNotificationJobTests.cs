using System;
using System.Linq;
using PhoneHost;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Services.Models.PushNotifications;
using ValdaDor.Mobile.Tests.Server;
using Xamarin.Forms;
using Xunit;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// What the app tells a user: an update that a server minimum version above the installed app's
    /// makes forced at sign-in, and the notifications the server sent her, listed by category in
    /// the app menu's Notifications, a category opening its messages.
    /// </summary>
    [Collection("Server")]
    public class UpdateAndNotificationJobTests
    {
        private readonly ServerFixture _server;

        public UpdateAndNotificationJobTests(ServerFixture server) => _server = server;

        [Fact]
        public void A_user_of_an_app_below_the_minimum_version_is_only_offered_the_update()
        {
            var versions = _server.Store.Seed.AppVersion;
            versions.MinimumAndroid = versions.CurrentAndroid = "2.0.0";
            try
            {
                var update = Phone.CurrentPage((MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword, "AppUpdatePage"));
                Assert.False(JobSteps.Views(update).OfType<Button>().Single(b => b.Text == "Not Now").IsVisible);
                Assert.True(JobSteps.Views(update).OfType<Button>().Single(b => b.Text == "Update App").IsVisible);
            }
            finally
            {
                versions.MinimumAndroid = versions.CurrentAndroid = "1.0.0";
            }
        }

        [Fact]
        public void A_user_reads_her_notifications_by_category()
        {
            _server.Store.Notify(_server.Store.FindUser(ServerFixture.Traveller), "Trip approved", "Pieter van Wyk approved trip VD-1001.", new PushPayload());
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var groups = OpenFromMenu(activity, "Notifications");
            Assert.Equal("NotificationGroupPage", groups?.GetType().Name);
            Assert.True(Until(() => JobSteps.Views(groups).OfType<Label>().Any(l => l.Text == "Pieter van Wyk approved trip VD-1001.")), "the message is not listed");
            Assert.DoesNotContain(JobSteps.Views(groups).OfType<Label>(), l => l.Text == "0 unread");

            Tap(JobSteps.Views(groups).OfType<Label>().Single(l => l.Text == "General"));
            var messages = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("NotificationDetailListPage", messages?.GetType().Name);
            Assert.Equal("General", messages.Title);
            Assert.True(Until(() => JobSteps.Views(messages).OfType<Label>().Any(l => l.Text == "Trip approved")), "the category does not show the message");

            // Once shown on the screen, its messages are read, and the category counts none unread.
            ProfileJobTests.GoBack(activity, groups);
            Assert.True(Until(() => JobSteps.Views(groups).OfType<Label>().Any(l => l.Text == "0 unread")), "the read category still counts unread messages");
        }
    }
}
