using System;
using System.IO;
using System.Linq;
using PhoneHost;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// Each app test starts the one process-wide Application, and the job tests share one server on the
// settings' port: the collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// From the host's start to the login page, a sign-in with an empty and a wrong
    /// password, a good sign-in to home, and logout back to the login page, against the stand-in
    /// server.
    /// </summary>
    [Collection("Server")]
    public class SignInJobTests
    {
        private readonly ServerFixture _server;

        public SignInJobTests(ServerFixture server) => _server = server;

        [Fact]
        public void A_user_who_forgot_her_password_signs_in_with_the_mailed_pin_and_chooses_a_new_one()
        {
            Environment.SetEnvironmentVariable("VALDADOR_APPDATA", Directory.CreateTempSubdirectory("valdador-forgot").FullName);
            Start.FreshStart.ForgetCachedSettings();
            PageDialogs.Clear();
            var activity = Phone.Start();
            var login = Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(1));
            Tap(JobSteps.Views(login).OfType<Label>().Single(l => l.Text == "Forgot Password?"));
            var forgot = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ForgotPasswordPage", forgot?.GetType().Name);
            Type(JobSteps.Views(forgot).OfType<Entry>().Single(), ServerFixture.Approver);
            Press(JobSteps.Views(forgot).OfType<Button>().Single(b => b.Text == "Submit"));
            Assert.Same(login, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.StartsWith("A one-time PIN was sent to", PageDialogs.Shown.Single().Message);

            // The PIN from her mail signs her in once, and the app asks for a new password.
            var pin = _server.Store.Codes[ServerFixture.Approver].Code;
            var entries = JobSteps.Views(login).OfType<Entry>().ToList();
            var loginButton = JobSteps.Views(login).OfType<Button>().Single(b => b.Text == "Login");
            Type(entries.Single(e => !e.IsPassword), ServerFixture.Approver);
            Press(loginButton);
            Assert.True(Until(() => entries.Single(e => e.IsPassword).IsVisible && loginButton.IsVisible));
            Type(entries.Single(e => e.IsPassword), pin);
            Press(loginButton);
            var reset = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ResetPasswordPage", reset?.GetType().Name);
            try
            {
                var passwords = JobSteps.Views(reset).OfType<Entry>().ToList();
                Type(passwords[0], "Renewed#2027");
                Type(passwords[1], "Renewed#2027");
                Press(JobSteps.Views(reset).OfType<Button>().Single(b => b.Text == "Reset Password"));
                Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name is "SiteMessagePage" or "HomePage"), "the new password did not sign her in");
                Assert.Equal("Renewed#2027", _server.Store.FindUser(ServerFixture.Approver).Password);
            }
            finally
            {
                _server.Store.FindUser(ServerFixture.Approver).Password = ServerFixture.ApproverPassword;
            }
        }

        [Fact]
        public void A_user_signs_in_reaches_home_and_logs_out()
        {
            Environment.SetEnvironmentVariable("VALDADOR_APPDATA", Directory.CreateTempSubdirectory("valdador-signin").FullName);
            Start.FreshStart.ForgetCachedSettings();
            PageDialogs.Clear();
            SignInAndOut();
        }

        [Fact]
        public void A_returning_user_signs_in_with_her_fingerprint()
        {
            SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            // The app starts again with her session kept; the first scan fails, so the login page
            // offers the fingerprint again, and the second scan signs her in.
            var scans = 0;
            CrossFingerprint.SetReader(AuthenticationType.Fingerprint, _ => ++scans == 1 ? FingerprintAuthenticationResultStatus.Failed : FingerprintAuthenticationResultStatus.Succeeded);
            try
            {
                var activity = Phone.Start();
                var login = Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(1));
                Assert.Equal("LoginPage", login?.GetType().Name);
                var fingerprint = JobSteps.Views(login).OfType<SfButton>().Single(b => (b.Content as Label)?.Text == "\uf577");
                Assert.True(Until(() => fingerprint.IsVisible), "the login page offers no fingerprint sign-in");
                Assert.Equal(ServerFixture.Traveller, JobSteps.Views(login).OfType<Entry>().Single(e => !e.IsPassword).Text);
                Press(fingerprint);
                Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name == "HomePage"), "the fingerprint did not sign her in");
                Assert.Equal(2, scans);
            }
            finally
            {
                CrossFingerprint.RemoveReader();
            }
        }

        private static void SignInAndOut()
        {
            var activity = Phone.Start();
            var login = Phone.WaitForPage(activity, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(1));
            Assert.Equal("LoginPage", login?.GetType().Name);

            var entries = JobSteps.Views(login).OfType<Entry>().ToList();
            var email = entries.Single(e => !e.IsPassword);
            var password = entries.Single(e => e.IsPassword);
            var loginButton = JobSteps.Views(login).OfType<Button>().Single(b => b.Text == "Login");
            var passwordLayout = Around(password).OfType<SfTextInputLayout>().First();

            // The e-mail first: the app asks the server for the company's sign-in settings and
            // then shows the password field.
            Type(email, ServerFixture.Traveller);
            Press(loginButton);
            Assert.True(Until(() => passwordLayout.IsVisible && loginButton.IsVisible), "the password field did not show");

            // An empty password stays on the page with the field's own message.
            Press(loginButton);
            Assert.True(Until(() => loginButton.IsVisible));
            Assert.True(passwordLayout.HasError);
            Assert.Equal("A Password is required", passwordLayout.ErrorText);
            Assert.Same(login, Phone.CurrentPage(activity));

            // A wrong password stays on the page with the app's alert.
            Type(password, "Wrong#2026");
            Press(loginButton);
            Assert.True(Until(() => PageDialogs.Shown.Any()), "no message for a wrong password");
            Assert.True(Until(() => loginButton.IsVisible));
            Assert.StartsWith("Your log in attempt has failed.", PageDialogs.Shown.Single().Message);
            Assert.Same(login, Phone.CurrentPage(activity));

            // The good password shows the company's site messages, each read in turn, then the
            // main page with home on its first tab.
            Type(password, ServerFixture.TravellerPassword);
            Press(loginButton);
            var home = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            for (var read = 0; home?.GetType().Name == "SiteMessagePage" && read < 5; read++)
            {
                Press(JobSteps.Views(home).OfType<Button>().First(b => b.IsVisible));
                home = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            }
            Assert.Equal("HomePage", home?.GetType().Name);
            // Home shows the tiles whose flags the company's flag dashboard turns on.
            foreach (var tile in new[] { "NOTIFICATIONS", "APPROVALS", "MY PROFILE", "WEEXPENSE", "TRAVEL", "BOOK NOW" })
                Assert.True(Until(() => JobSteps.Views(home).OfType<Label>().Any(l => l.Text?.ToUpperInvariant() == tile)), "home shows no " + tile);
            // Her upcoming trips show the seeded flight and the hotel's two nights.
            foreach (var card in new[] { "KR301", "2 nights" })
                Assert.True(Until(() => JobSteps.Views(home).OfType<Label>().Any(l => l.Text == card)), "home's upcoming trips show no " + card);
            // The transfer's card reads where and when she is picked up: half an hour after KR301 lands (08:10).
            var pickUp = OnUi(() => ((StackLayout)JobSteps.Views(home).OfType<Label>().First(l => l.Text == "Pick-up Point:").Parent).Children.OfType<Label>().Skip(1).Select(l => l.Text).ToList());
            Assert.Equal(new[] { "Cape Town International Airport", "Arrivals hall", "08:40", DateTime.Today.AddDays(14).ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture) }, pickUp);
            var main = (TabbedPage)activity.LoadedApplication.MainPage;
            Assert.Equal("AppMainPage", main.GetType().Name);

            // The menu tab shows the user's name from the server, and its logout returns to login.
            OnUi(() => main.CurrentPage = main.Children.Last());
            var menu = ((NavigationPage)main.CurrentPage).CurrentPage;
            Assert.True(Until(() => JobSteps.Views(menu).OfType<Label>().Any(l => l.Text == "Thandi Mokoena")), "the menu shows no user name");
            foreach (var item in new[] { "My Profile", "Approval", "Notifications", "Contact Us", "Out Of Office", "User Feedback", "My Trips", "weExpense", "Login As", "Logout" })
                Assert.True(Until(() => JobSteps.Views(menu).OfType<Label>().Any(l => l.Text == item)), "the menu shows no " + item);
            // weExpense opens the expense menu once: one back returns to the menu.
            Assert.Equal("ExpenseMenuPage", TapThrough(activity, menu, "weExpense")?.GetType().Name);
            ProfileJobTests.GoBack(activity, menu);
            var logout = JobSteps.Views(menu).OfType<Label>().Single(l => l.Text == "Logout");
            PageDialogs.NextAlertAnswer = true;
            Tap(logout);
            var back = Phone.WaitForPage(activity, JobSteps.Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("LoginPage", back?.GetType().Name);
        }
    }
}
