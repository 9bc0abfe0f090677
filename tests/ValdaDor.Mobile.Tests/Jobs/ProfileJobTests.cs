/*
 * Walks five My Profile sections in a fixed order on one signed-in session: personal, contact,
 * emergency and medical, company and travel. Each section is opened from the profile menu, waited
 * on until the server's values are shown, given bad input where there is a rule to see it refused,
 * corrected, saved back to the menu and opened again to see the change kept; some steps also read
 * the profile from the server. A form that is only viewed is closed with GoBack, since Open looks
 * for the next section's label on the menu. The static helpers are internal, and other job tests
 * import them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Services.ServiceClient.MyProfile;
using ValdaDor.Mobile.Tests.Server;
using Xamarin.Forms;
using Xunit;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// The profile jobs as thandi does them from home through the app menu to My Profile: each
    /// section viewed, changed, saved and opened again.
    /// </summary>
    [Collection("Server")]
    public class ProfileJobTests
    {
        /// <summary>
        /// Collection fixture; it gives the service client its configuration and a session.
        /// </summary>
        private readonly ServerFixture _server;

        /// <summary>
        /// xUnit hands in the shared "Server" fixture here.
        /// </summary>
        public ProfileJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task A_user_changes_her_personal_contact_emergency_company_and_travel_details()
        {
            var (activity, menu) = OpenProfileMenu();
            var client = new MyProfileServiceClient(_server.Configuration);
            // One session, taken once, serves every server read in the test.
            var session = await _server.Session();

            // Personal details: a cleared first name is refused; the nickname is then saved.
            var details = Open(activity, menu, "Personal Details", "PersonalDetailsPage");
            // Typing waits until the form shows loaded data, so the values are typed over what the
            // server sent.
            Assert.True(Until(() => Field(details, "First Name").Text == "Thandi"), "the form shows no first name");
            Type(Field(details, "First Name"), "");
            Press(ButtonOf(details, "Save Profile"));
            // The refusal is matched loosely; && binds tighter than ||, so any label with
            // "required" counts, or any label with "First" other than the field's own "First
            // Name".
            Assert.True(Until(() => JobSteps.Views(details).OfType<Label>().Any(l => l.Text?.Contains("required") == true || l.Text?.Contains("First") == true && l.Text != "First Name")), "an empty first name is not refused");
            // A refused save leaves the form as the current page.
            Assert.Same(details, Phone.CurrentPage(activity));
            Type(Field(details, "First Name"), "Thandi");
            Type(Field(details, "Nickname"), "Tee");
            Press(ButtonOf(details, "Save Profile"));
            Assert.Same(menu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            details = Open(activity, menu, "Personal Details", "PersonalDetailsPage");
            Assert.True(Until(() => Field(details, "Nickname").Text == "Tee"), "the nickname was not kept");
            // Saved a second time without changes, then the mobile number on the server is checked
            // to be untouched by these saves.
            Press(ButtonOf(details, "Save Profile"));
            Assert.Same(menu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.Equal("0821234567", (await client.GetUserProfile(session)).MobileNo);

            // Contact details: the work number is added and saved with the mobile number kept.
            var contact = Open(activity, menu, "Contact Details", "ContactDetailsPage");
            Assert.True(Until(() => Field(contact, "Mobile Number").Text == "0821234567"), "the form shows no mobile number");
            // The work country is picked by tapping its label, which opens a picker page.
            Pick(activity, () => Tap(LabelOf(contact, "Work Country")), "South Africa");
            Type(Field(contact, "Work Number"), "0115550100");
            // An address with nothing after the @ must be refused on save.
            Type(Field(contact, "Email Address CC"), "thandi@");
            Press(ButtonOf(contact, "Save Profile"));
            // Any label mentioning "valid" counts as the refusal.
            Assert.True(Until(() => JobSteps.Views(contact).OfType<Label>().Any(l => l.Text?.Contains("valid") == true)), "a broken CC address is not refused");
            Type(Field(contact, "Email Address CC"), "thandi.cc@valdademo.test");
            Press(ButtonOf(contact, "Save Profile"));
            Assert.Same(menu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            contact = Open(activity, menu, "Contact Details", "ContactDetailsPage");
            Assert.True(Until(() => Field(contact, "Work Number").Text == "0115550100"), "the work number was not kept");
            // Read without Until, because the wait above already shows the reopened form is
            // filled.
            Assert.Equal("0821234567", Field(contact, "Mobile Number").Text);
            // Viewing did not save, so the form is closed by hand to put the menu back on screen
            // for the next Open.
            GoBack(activity, menu);

            // Emergency and medical details: the doctor is added; the departure airport stays.
            var emergency = Open(activity, menu, "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage");
            Assert.True(Until(() => Field(emergency, "Contact Name").Text == "Sipho Mokoena"), "the form shows no emergency contact");
            Type(Field(emergency, "Doctor's Name"), "Dr Naidoo");
            Press(ButtonOf(emergency, "Save"));
            // The doctor's number becomes required once a doctor is named; the error sits on that
            // field's input layout.
            Assert.True(Until(() => Error(emergency, "Doctor's Telephone Number") != null), "a missing doctor's number is not refused");
            Type(Field(emergency, "Doctor's Telephone Number"), "0114440000");
            Type(Field(emergency, "Contact Email"), "sipho@valdademo.test");
            Press(ButtonOf(emergency, "Save"));
            Assert.Same(menu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            emergency = Open(activity, menu, "Emergency & Medical Details", "EmergencyAndMedicalDetailsPage");
            Assert.True(Until(() => Field(emergency, "Doctor's Name").Text == "Dr Naidoo"), "the doctor was not kept");
            GoBack(activity, menu);
            var additional = await client.GetUserProfileAdditional(session);
            // The tuple checks that the new doctor was saved and that the departure airport is
            // still set after this save.
            Assert.Equal(("Dr Naidoo", "JNB"), (additional.DoctorsName, additional.DepartureAirport));

            // Company profile: shown as the company holds it; a new job title is saved.
            var company = Open(activity, menu, "Company Profile Details", "CompanyProfileDetailsPage");
            Assert.True(Until(() => Field(company, "Job Title").Text == "Sales consultant"), "the company profile shows no job title");
            // No dialog titled with "Exception" may have shown while the company profile loaded.
            Assert.DoesNotContain(Xamarin.Forms.Platform.Android.PageDialogs.Shown, s => s.Title?.Contains("Exception") == true);
            Type(Field(company, "Job Title"), "Senior sales consultant");
            Press(ButtonOf(company, "Save Profile"));
            Assert.Same(menu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            company = Open(activity, menu, "Company Profile Details", "CompanyProfileDetailsPage");
            Assert.True(Until(() => Field(company, "Job Title").Text == "Senior sales consultant"), "the job title was not kept");
            GoBack(activity, menu);

            // Travel preferences: the departure airport saved with the profile is shown; a window
            // seat is picked and saved.
            var travel = Open(activity, menu, "Travel Preferences", "TravelPreferencesPage");
            Assert.True(Until(() => JobSteps.Views(travel).OfType<Entry>().Any(e => e.Text == "O.R. Tambo International")), "travel preferences show no departure airport");
            // The seat starts as Aisle, so a Window result below can only come from this pick.
            Assert.Equal("Aisle", Field(travel, "Travel Seating").Text);
            Pick(activity, () => Tap(Field(travel, "Travel Seating")), "Window");
            Press(ButtonOf(travel, "Save Profile"));
            Assert.Same(menu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            travel = Open(activity, menu, "Travel Preferences", "TravelPreferencesPage");
            Assert.True(Until(() => Field(travel, "Travel Seating").Text == "Window"), "the window seat was not kept");
            // On the server the seat is held as a single character.
            Assert.Equal('W', (await client.GetUserProfileAdditional(session)).TravelSeating);
        }

        /// <summary>
        /// Signs in as the traveller and opens My Profile from the app menu; the page type name is
        /// checked so that a wrong page fails here and not in a later step.
        /// </summary>
        internal static (ValdaDor.Mobile.Droid.MainActivity, Page) OpenProfileMenu()
        {
            var activity = (ValdaDor.Mobile.Droid.MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var menu = OpenFromMenu(activity, "My Profile");
            Assert.Equal("ProfileMenuPage", menu?.GetType().Name);
            return (activity, menu);
        }

        // Taps the entry of a menu or list whose label reads the text, and waits for the page.
        internal static Page Open(ValdaDor.Mobile.Droid.MainActivity activity, Page from, string text, string pageType)
        {
            // The label is waited for before it is tapped, because LabelOf gives null until the
            // label is on screen.
            Assert.True(Until(() => LabelOf(from, text) != null), "no " + text + " on " + from.GetType().Name);
            Tap(LabelOf(from, text));
            var page = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            // On a wrong page the message joins each shown dialog as title and message with " / ",
            // e.g. two alerts read "A: x / B: y", so a server error shows in the test output.
            Assert.True(pageType == page?.GetType().Name, string.Join(" / ", Xamarin.Forms.Platform.Android.PageDialogs.Shown.Select(d => d.Title + ": " + d.Message)));
            return page;
        }

        // The back button of the navigation bar.
        internal static void GoBack(ValdaDor.Mobile.Droid.MainActivity activity, Page to)
        {
            // The pop is started on the UI thread and not awaited; the wait below is what shows it
            // has finished.
            OnUi(() => Phone.CurrentPage(activity).Navigation.PopAsync());
            Assert.Same(to, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
        }

        /// <summary>
        /// Gives null when no on-screen label has the exact text; a hidden label is skipped.
        /// </summary>
        internal static Label LabelOf(Page page, string text) => JobSteps.Views(page).OfType<Label>().FirstOrDefault(l => l.Text == text && OnScreen(l));

        /// <summary>
        /// Single throws when no button, or more than one, has the text.
        /// </summary>
        internal static Button ButtonOf(Page page, string text) => JobSteps.Views(page).OfType<Button>().Single(b => b.Text == text);

        // The entry a user finds by its placeholder, or by the hint over it.
        internal static Entry Field(Page page, string placeholder) =>
            JobSteps.Views(page).OfType<Entry>().Single(e => e.Placeholder == placeholder || (e.Parent?.Parent as SfTextInputLayout ?? e.Parent as SfTextInputLayout)?.Hint == placeholder);

        // The error shown under a field, if any.
        internal static string Error(Page page, string hint) =>
            JobSteps.Views(page).OfType<SfTextInputLayout>().Single(t => t.Hint == hint) is var field && field.HasError ? field.ErrorText : null;
    }
}
