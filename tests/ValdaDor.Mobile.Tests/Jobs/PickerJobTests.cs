using System;
using System.Linq;
using System.Threading.Tasks;
using LaunchDarkly.Sdk;
using LaunchDarkly.Sdk.Client;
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
    /// The grouped picker job: on the travel preferences a user opens the meal picker, taps the row
    /// that reads the meal she wants, sees it on the form and saves it to the server.
    /// </summary>
    [Collection("Server")]
    public class PickerJobTests
    {
        private static readonly string[] Flags = { "my-profile-toggle", "travel-preferences-toggle" };
        private readonly ServerFixture _server;

        public PickerJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task A_user_picks_her_meal_by_its_text_in_the_grouped_picker()
        {
            foreach (var flag in Flags)
                LdClient.SetJsonFlag(flag, LdValue.Parse("{\"VariationType\":\"Available\"}"));
            try
            {
                var activity = (ValdaDor.Mobile.Droid.MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
                var main = (TabbedPage)activity.LoadedApplication.MainPage;
                main.CurrentPage = main.Children.Last();
                var menu = ((NavigationPage)main.CurrentPage).CurrentPage;
                Assert.True(Until(() => JobSteps.Views(menu).OfType<Label>().Any(l => l.Text == "My Profile")), "the menu shows no My Profile");
                Tap(JobSteps.Views(menu).OfType<Label>().Single(l => l.Text == "My Profile"));
                var profileMenu = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
                Assert.True(Until(() => JobSteps.Views(profileMenu).OfType<Label>().Any(l => l.Text == "Travel Preferences")), "no Travel Preferences entry");
                Tap(JobSteps.Views(profileMenu).OfType<Label>().First(l => l.Text == "Travel Preferences"));
                var form = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
                Assert.Equal("TravelPreferencesPage", form?.GetType().Name);

                var meal = JobSteps.Views(form).OfType<SfTextInputLayout>().Single(l => l.Hint == "Meal");
                Assert.True(Until(() => meal.IsVisible && Around(meal).OfType<VisualElement>().All(v => v.IsVisible)), "the form is not shown");
                Tap(meal);
                Assert.True(Until(() => Phone.CurrentPage(activity) != form), "no meal picker");
                var picker = Phone.CurrentPage(activity);
                Label Row() => JobSteps.Views(picker).OfType<Label>().FirstOrDefault(l => l.Text == "Halaal" && Around(l).OfType<VisualElement>().All(v => v.IsVisible));
                Assert.True(Until(() => Row() != null), "the picker shows no row that reads Halaal");
                Tap(Row());
                Assert.True(Until(() => Phone.CurrentPage(activity) == form), "the picker did not close on Halaal");
                Assert.Equal("Halaal", JobSteps.Views(meal).OfType<Entry>().Single().Text);

                Press(JobSteps.Views(form).OfType<Button>().Single(b => b.Text == "Save Profile"));
                Assert.Same(profileMenu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
                var client = new MyProfileServiceClient(_server.Configuration);
                Assert.Equal("MOML", (await client.GetUserProfileAdditional(await _server.Session())).TravelMeal);
            }
            finally
            {
                foreach (var flag in Flags)
                    LdClient.SetJsonFlag(flag, LdValue.Null);
            }
        }
    }
}
