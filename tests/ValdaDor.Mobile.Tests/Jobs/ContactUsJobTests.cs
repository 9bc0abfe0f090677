using System;
using System.Linq;
using PhoneHost;
using ValdaDor.Mobile.Tests.Server;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// Contact us: from home through the app menu to the contacts of the user's company, her travel
    /// agent and her super user; tapping a number dials it and tapping an address writes to it.
    /// </summary>
    [Collection("Server")]
    public class ContactUsJobTests
    {
        [Fact]
        public void A_user_dials_her_super_user_and_mails_the_helpdesk()
        {
            var activity = SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var contacts = OpenFromMenu(activity, "Contact Us");
            Assert.Equal("ContactUsPage", contacts?.GetType().Name);
            Assert.True(Until(() => JobSteps.Views(contacts).OfType<Label>().Any(l => l.Text == "Super User: Pieter van Wyk")), "no super user contacts");

            var alerts = PageDialogs.Shown.Count;
            Tap(JobSteps.Views(contacts).OfType<Label>().Single(l => l.Text == "0829876543"));
            Assert.True(Until(() => PhoneDialer.Dialed.Contains("0829876543")), "the super user's number was not dialled");

            Tap(JobSteps.Views(contacts).OfType<Label>().Single(l => l.Text == "helpdesk@valdatravel.test"));
            Assert.True(Until(() => Launcher.Opened.Contains("mailto:helpdesk@valdatravel.test")), "no mail to the helpdesk");
            Assert.Equal(alerts, PageDialogs.Shown.Count);
        }
    }
}
