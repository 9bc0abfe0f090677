using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using ValdaDor.Mobile.Services.ServiceClient.MyProfile;
using ValdaDor.Mobile.Tests.Server;
using Xamarin.Forms;
using Xunit;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// The profile job: from home through the app menu to My Profile, the personal details changed
    /// and saved on the server, then a new address added and listed.
    /// </summary>
    [Collection("Server")]
    public class ProfileJobTests
    {
        private readonly ServerFixture _server;

        public ProfileJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task A_user_changes_her_personal_details_and_adds_an_address()
        {
            var activity = (ValdaDor.Mobile.Droid.MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var main = (TabbedPage)activity.LoadedApplication.MainPage;
            OnUi(() => main.CurrentPage = main.Children.Last());
            var menu = ((NavigationPage)main.CurrentPage).CurrentPage;
            Assert.True(Until(() => JobSteps.Views(menu).OfType<Label>().Any(l => l.Text == "My Profile")), "the menu shows no My Profile");
            Tap(JobSteps.Views(menu).OfType<Label>().Single(l => l.Text == "My Profile"));
            var profileMenu = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ProfileMenuPage", profileMenu?.GetType().Name);

            // Personal details: the nickname is changed and saved; the app returns to the menu.
            Assert.True(Until(() => JobSteps.Views(profileMenu).OfType<Label>().Any(l => l.Text == "Personal Details")), "no Personal Details entry");
            Tap(JobSteps.Views(profileMenu).OfType<Label>().First(l => l.Text == "Personal Details"));
            var details = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("PersonalDetailsPage", details?.GetType().Name);
            var entries = JobSteps.Views(details).OfType<Entry>().ToList();
            Assert.True(Until(() => entries.Any(e => e.Text == "Thandi")), "the form shows no first name");
            Type(entries.Single(e => e.Placeholder == "Nickname"), "Tee");
            Press(JobSteps.Views(details).OfType<Button>().Single(b => b.Text == "Save Profile"));
            Assert.Same(profileMenu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));

            var client = new MyProfileServiceClient(_server.Configuration);
            var session = await _server.Session();
            Assert.Equal("Tee", (await client.GetUserProfile(session)).NickName);

            // Addresses: a new one is filled in, its type, country and province picked, saved,
            // and listed when the app returns to the list.
            Tap(JobSteps.Views(profileMenu).OfType<Label>().First(l => l.Text == "Addresses"));
            var list = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("AddressListPage", list?.GetType().Name);
            Press(JobSteps.Views(list).OfType<Button>().Single(b => b.Text == "Add Address"));
            var detail = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("AddressDetailPage", detail?.GetType().Name);
            var fields = JobSteps.Views(detail).OfType<Entry>().ToList();
            Type(fields.Single(e => e.Placeholder == "Street Address"), "7 Bree Street");
            Type(fields.Single(e => e.Placeholder == "Suburb"), "Cape Town City Centre");
            Type(fields.Single(e => e.Placeholder == "Postal Code"), "8001");
            Type(fields.Single(e => e.Placeholder == "City"), "Cape Town");
            var labels = JobSteps.Views(detail).OfType<Label>().ToList();
            Pick(activity, () => Press(JobSteps.Views(detail).OfType<Button>().Single(b => b.Text == "Select Address Type")), "Work");
            Pick(activity, () => Tap(labels[labels.FindIndex(l => l.Text == "Country") + 1]), "South Africa");
            Pick(activity, () => Tap(labels[labels.FindIndex(l => l.Text == "Province") + 1]), "Western Cape");
            Press(JobSteps.Views(detail).OfType<Button>().Single(b => b.Text == "Save Address"));
            Assert.Same(list, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            Assert.True(Until(() => JobSteps.Views(list).OfType<Label>().Any(l => l.FormattedText?.ToString().Contains("7 Bree Street") == true)), "the new address is not listed");
            Assert.Contains(await client.GetUserAddresses(session), a => a.Address2 == "7 Bree Street" && a.City == "Cape Town");
        }
    }
}
