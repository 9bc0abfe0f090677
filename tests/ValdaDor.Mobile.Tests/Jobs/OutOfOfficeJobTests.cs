/*
 * Signs in, switches the tabbed main page to its last tab and drives the Out Of Office form from
 * that tab's app menu. Delegation is turned on, a delegate is chosen on a search page and a
 * seven-day range on a calendar page, and the profile is saved; the company profile is then read
 * straight from the server to confirm it. The form is reopened to see the delegate again, turned
 * off and saved, confirmed off on the server, and opened once more to see the box start unchecked.
 * Each picker is its own page, so every step waits for the current page to change and then come
 * back to the form.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using Syncfusion.SfCalendar.XForms;
using ValdaDor.Mobile.Services.ServiceClient.MyProfile;
using ValdaDor.Mobile.Tests.Server;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using static ValdaDor.Mobile.Tests.Jobs.ProfileJobTests;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// Out of office as thandi sets it from the app menu: her approver as delegate for a week,
    /// saved and shown again, then cleared.
    /// </summary>
    [Collection("Server")]
    public class OutOfOfficeJobTests
    {
        /// <summary>
        /// Shared fixture of the "Server" collection; it gives the client configuration and a
        /// session for reading the profile straight from the server.
        /// </summary>
        private readonly ServerFixture _server;

        /// <summary>
        /// xUnit hands in the collection's fixture through this constructor.
        /// </summary>
        public OutOfOfficeJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task A_user_sets_and_clears_her_out_of_office()
        {
            var activity = (ValdaDor.Mobile.Droid.MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var main = (TabbedPage)activity.LoadedApplication.MainPage;
            // The tab change runs through OnUi so that the page property is set on the UI thread.
            OnUi(() => main.CurrentPage = main.Children.Last());
            var appMenu = ((NavigationPage)main.CurrentPage).CurrentPage;
            var page = Open(activity, appMenu, "Out Of Office", "OutOfOfficePage");
            // The range starts a week from today and runs to start plus six days, so it covers
            // seven days in all.
            var start = DateTime.Today.AddDays(7);
            var on = JobSteps.Views(page).OfType<CheckBox>().Single();
            // The form must open with the check box off, or the set and clear steps below would
            // prove nothing.
            Assert.True(Until(() => LabelOf(page, "Out of Office") != null && !on.IsChecked), "out of office does not open, or opens already on");

            // Set: the delegate is picked, a week chosen on the calendar, and the profile saved.
            OnUi(() => on.IsChecked = true);
            Tap(Field(page, "Delegated User"));
            Assert.True(Until(() => Phone.CurrentPage(activity) != page), "no user picker is shown");
            var users = Phone.CurrentPage(activity);
            Type(JobSteps.Views(users).OfType<Entry>().Single(), "Pieter");
            // A local function rather than a variable, so each call searches the results as they
            // stand now; OnScreen drops labels that exist but are not shown.
            Label Pieter() => JobSteps.Views(users).OfType<Label>().FirstOrDefault(l => l.Text?.StartsWith("Pieter") == true && OnScreen(l));
            Assert.True(Until(() => Pieter() != null), "the user search finds no Pieter");
            Tap(Pieter());
            Assert.True(Until(() => Phone.CurrentPage(activity) == page), "the user picker did not close");
            Tap(Field(page, "Start Date"));
            Assert.True(Until(() => Phone.CurrentPage(activity) != page), "no calendar is shown");
            var picker = Phone.CurrentPage(activity);
            var calendar = JobSteps.Views(picker).OfType<SfCalendar>().Single();
            // The range is set on the calendar control directly, not by tapping single dates.
            OnUi(() => calendar.SelectedRange = new SelectionRange(start, start.AddDays(6)));
            Press(ButtonOf(picker, "Select"));
            Assert.True(Until(() => Phone.CurrentPage(activity) == page), "the calendar did not close");
            // The end date reaches the form only through the calendar page, shown as the day, the
            // full month name and a four-digit year.
            Assert.True(Until(() => Field(page, "End Date").Text == start.AddDays(6).ToString("dd MMMM yyyy")), "the chosen week is not shown");
            Press(ButtonOf(page, "Save Profile"));
            // Saving closes the form, so the page left must be the very same app menu instance.
            Assert.Same(appMenu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            var client = new MyProfileServiceClient(_server.Configuration);
            var company = (await client.GetUserCompanyProfile(await _server.Session())).UserCompany;
            // One tuple compares the flag, the delegate's id and the start date together; the
            // server's start date is cut to its date part, since start has no time.
            Assert.Equal((true, 2, start), (company.DelegationOn, company.DelegateUserId.Value, company.DelegationStartDate.Value.Date));

            // Opened again it shows the delegate; cleared, the delegation is off on the server.
            page = Open(activity, appMenu, "Out Of Office", "OutOfOfficePage");
            // The reopened form is a new page, so its check box must be found again.
            on = JobSteps.Views(page).OfType<CheckBox>().Single();
            Assert.True(Until(() => on.IsChecked && Field(page, "Delegated User").Text == "Pieter van Wyk"), "the delegate is not shown again");
            OnUi(() => on.IsChecked = false);
            Press(ButtonOf(page, "Save Profile"));
            Assert.Same(appMenu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            // A fresh session is taken for each server read.
            company = (await client.GetUserCompanyProfile(await _server.Session())).UserCompany;
            Assert.False(company.DelegationOn);
            page = Open(activity, appMenu, "Out Of Office", "OutOfOfficePage");
            Assert.True(Until(() => LabelOf(page, "Out of Office") != null), "out of office does not open once cleared");
            // No wait is needed here, because the wait for the label above has already let the
            // form finish loading.
            Assert.False(JobSteps.Views(page).OfType<CheckBox>().Single().IsChecked);
        }

    }
}
