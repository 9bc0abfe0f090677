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
    /// The grouped picker job: on the travel preferences a user opens the meal picker, taps the row
    /// that reads the meal she wants, sees it on the form and saves it to the server.
    /// </summary>
    [Collection("Server")]
    public class PickerJobTests
    {
        private readonly ServerFixture _server;

        public PickerJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task A_user_picks_her_meal_by_its_text_in_the_grouped_picker()
        {
            var activity = (ValdaDor.Mobile.Droid.MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var profileMenu = OpenFromMenu(activity, "My Profile");
            var form = TapThrough(activity, profileMenu, "Travel Preferences");
            Assert.Equal("TravelPreferencesPage", form?.GetType().Name);

            var meal = JobSteps.Views(form).OfType<SfTextInputLayout>().Single(l => l.Hint == "Meal");
            Assert.True(Until(() => meal.IsVisible && OnScreen(meal)), "the form is not shown");
            Pick(activity, () => Tap(meal), "Halaal");
            Assert.Equal("Halaal", JobSteps.Views(meal).OfType<Entry>().Single().Text);

            Press(JobSteps.Views(form).OfType<Button>().Single(b => b.Text == "Save Profile"));
            Assert.Same(profileMenu, Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1)));
            var client = new MyProfileServiceClient(_server.Configuration);
            Assert.Equal("MOML", (await client.GetUserProfileAdditional(await _server.Session())).TravelMeal);
        }
    }
}
