/*
 * Signs in through the app as a test user, opens a page from the menu, acts on its controls with
 * the JobSteps helpers and then checks the result both on screen and in the server's data. Calls
 * that change views go through OnUi, and each later step waits with Until or Phone.WaitForPage,
 * because pages and answers arrive after server calls. The shared ServerFixture gives the users,
 * their sessions and the store that the final assertions read.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using Syncfusion.SfRating.XForms;
using Syncfusion.XForms.SignaturePad;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Services.ServiceClient.MyProfile;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// The user's own jobs from the menu and the profile: feedback on the app, and a signature
    /// drawn, saved and then shown.
    /// </summary>
    [Collection("Server")]
    public class AccountJobTests
    {
        /// <summary>
        /// Shared by the Server collection; its Store holds what the server kept, and the tests
        /// read it after the app acts.
        /// </summary>
        private readonly ServerFixture _server;

        public AccountJobTests(ServerFixture server) => _server = server;

        [Fact]
        public void A_user_rates_the_app_and_the_server_keeps_her_rating()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var feedback = OpenFromMenu(activity, "User Feedback");
            Assert.Equal("UserFeedbackPage", feedback.GetType().Name);
            // The rating is set on the UI thread, as a touch on the stars would set it.
            OnUi(() => JobSteps.Views(feedback).OfType<SfRating>().Single().Value = 4);
            Type(JobSteps.Views(feedback).OfType<Editor>().Single(), "Booking was quick");
            // Clearing right before Submit means the only dialog recorded afterwards is the
            // submit's answer, so Shown.Single below does not trip on dialogs from earlier steps.
            PageDialogs.Clear();
            Press(JobSteps.Views(feedback).OfType<Button>().Single(b => b.Text == "Submit"));
            Assert.True(Until(() => PageDialogs.Shown.Any()), "no answer to the feedback");
            Assert.Equal("Feedback successfully submitted", PageDialogs.Shown.Single().Message);
            // Checks that the server kept a rating with both the value 4 and the text typed above.
            Assert.Contains(_server.Store.FindUser(ServerFixture.Traveller).AppRatings, r => r.Rating == 4 && r.Reason == "Booking was quick");
        }

        [Fact]
        public async Task A_user_draws_her_signature_and_sees_it_on_her_profile()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var profile = OpenFromMenu(activity, "My Profile");
            Assert.True(Until(() => JobSteps.Views(profile).OfType<Label>().Any(l => l.Text == "Signature")), "no Signature entry");
            Tap(JobSteps.Views(profile).OfType<Label>().First(l => l.Text == "Signature"));
            // Waits for the page that the tap on the Signature entry opened.
            var view = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ViewSignaturePage", view?.GetType().Name);
            Assert.True(Until(() => JobSteps.Views(view).OfType<Button>().Any(b => b.IsVisible && b.Text.EndsWith("Signature"))), "no button to add a signature");
            Press(JobSteps.Views(view).OfType<Button>().First(b => b.IsVisible && b.Text.EndsWith("Signature")));
            var create = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("CreateSignaturePage", create?.GetType().Name);

            // The pad's buttons show once a stroke is drawn.
            var add = JobSteps.Views(create).OfType<Button>().Single(b => b.Text == "Add Signature");
            // Before any stroke the Add Signature button is hidden, so its showing later proves
            // that the stroke reached the pad.
            Assert.False(add.IsVisible);
            // A three-point stroke is drawn on the UI thread, standing in for a finger on the pad.
            OnUi(() => JobSteps.Views(create).OfType<SfSignaturePad>().Single().AddStroke(new[] { new Point(10, 10), new Point(80, 40), new Point(150, 20) }));
            Assert.True(Until(() => add.IsVisible), "the pad's buttons did not show");
            Press(add);
            // Saving returns to the very page instance that was shown before, not to a new one.
            Assert.Same(view, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.True(Until(() => JobSteps.Views(view).OfType<Label>().Any(l => l.IsVisible && l.Text == "Signature for: Thandi Mokoena")), "the signature is not shown");
            // Reads the signature back through the service client with the fixture's default
            // session. A non-empty guid means the server stored an image.
            var saved = await new MyProfileServiceClient(_server.Configuration).GetUserSignature(await _server.Session());
            Assert.NotEqual(Guid.Empty, saved.SignatureImageGuid);
        }

        [Fact]
        public async Task Support_signs_in_as_another_user_with_his_session()
        {
            // The approver's session is fetched before the traveller signs in, so that support can
            // type it into the Login As page.
            var session = await _server.Session(ServerFixture.Approver, ServerFixture.ApproverPassword);
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var loginAs = OpenFromMenu(activity, "Login As");
            Assert.Equal("LoginAsPage", loginAs.GetType().Name);
            // When Login As is on top, the menu is the root of its NavigationPage. Otherwise menu
            // is null and the Assert.Same after Login fails.
            var menu = Phone.CurrentPage(activity) == loginAs ? ((NavigationPage)loginAs.Parent).RootPage : null;
            // Support types his session and his company's id, guid and name.
            var company = _server.Store.Seed.Company;
            // The entries are filled by their order on the page: session, company id, guid and
            // name.
            var entries = JobSteps.Views(loginAs).OfType<Entry>().ToList();
            Type(entries[0], session.ToString());
            Type(entries[1], company.Id.ToString());
            Type(entries[2], company.Guid.ToString());
            Type(entries[3], company.Name);
            Press(JobSteps.Views(loginAs).OfType<Button>().Single(b => b.Text == "Login"));
            Assert.Same(menu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));

            // The profile now comes from his session.
            Tap(JobSteps.Views(menu).OfType<Label>().Single(l => l.Text == "My Profile"));
            var profile = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.True(Until(() => JobSteps.Views(profile).OfType<Label>().Any(l => l.Text == "Personal Details")), "no Personal Details entry");
            Tap(JobSteps.Views(profile).OfType<Label>().First(l => l.Text == "Personal Details"));
            var details = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            // The first name shown in Personal Details is the approver's, which proves that the
            // profile now comes from the typed session and not from the signed-in traveller.
            Assert.True(Until(() => JobSteps.Views(details).OfType<Entry>().Any(e => e.Text == "Pieter")), "the profile is not his");
        }
    }
}
