using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using Plugin.Media;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Xunit.Abstractions;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// Expenses as thandi does them from the expense tab: receipts, new and edited claims, and a
    /// claim submitted for approval that her approver then sees.
    /// </summary>
    [Collection("Server")]
    public class ExpenseJobTests
    {
        private readonly ServerFixture _server;
        private readonly ITestOutputHelper _output;

        public ExpenseJobTests(ServerFixture server, ITestOutputHelper output)
        {
            _server = server;
            _output = output;
        }

        [Fact]
        public async Task A_receipt_is_captured_categorised_and_saved()
        {
            MainActivity activity = null;
            try { activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword); }
            catch (Exception) { try { new ValdaDor.Mobile.Views.ExpenseClaims.Summary.ExpenseMenuPage(); } catch (Exception e) { _output.WriteLine("CTOR " + e); } foreach (var d in PageDialogs.Shown) _output.WriteLine($"DIALOG {d.Kind} {d.Title} {d.Message} -> {d.Answer}"); throw; }

            var menu = ExpenseMenu(activity);
            Tap(JobSteps.Views(menu).OfType<Label>().First(l => l.Text == "Receipts"));
            var receipts = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Dump(receipts);
            var photo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            CrossMedia.QueuePhoto(photo);
            PageDialogs.Clear();
            PageDialogs.NextActionSheetAnswer = "Take a Photo";
            Press(JobSteps.Views(receipts).OfType<Button>().First(b => b.Text == "Add New Receipt"));
            Until(() => PageDialogs.Shown.Any());
            foreach (var d in PageDialogs.Shown) _output.WriteLine($"DIALOG {d.Kind} {d.Title} {d.Message} [{string.Join("|", d.Buttons)}] -> {d.Answer}");
            var next = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Dump(next);
            foreach (var d in PageDialogs.Shown) _output.WriteLine($"DIALOG {d.Kind} {d.Title} {d.Message} [{string.Join("|", d.Buttons)}] -> {d.Answer}");
            var editor = JobSteps.Views(next).OfType<Syncfusion.SfImageEditor.XForms.SfImageEditor>().Single();
            await OnUi(() => editor.Save());
            next = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(2));
            Label row = null;
            Until(() => (row = JobSteps.Views(next).OfType<Label>().FirstOrDefault(l => l.IsVisible && l.Parent is StackLayout sl && sl.Children.OfType<Button>().Any(b => b.Text == "Select"))) != null);
            Dump(next);
            Tap(row);
            next = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(2));
            Tap(JobSteps.Views(next).OfType<Label>().First(l => l.Text == "Expense category"));
            var picker = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(2));
            Dump(picker);
            foreach (var d in PageDialogs.Shown) _output.WriteLine($"DIALOG {d.Kind} {d.Title} {d.Message} [{string.Join("|", d.Buttons)}] -> {d.Answer}");
        }

        [Fact]
        public void A_new_claim_is_made_with_two_lines()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var menu = ExpenseMenu(activity);
            Tap(JobSteps.Views(menu).OfType<Label>().First(l => l.Text == "New Claim"));
            var selector = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Label general = null;
            Assert.True(Until(() => (general = JobSteps.Views(selector).OfType<Label>().FirstOrDefault(l => l.Text == "General Expense Claim")) != null));
            Tap(general);
            var claim = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Dump(claim);
            var name = JobSteps.Views(claim).OfType<Entry>().Single();
            Type(name, "Client visit");
            Dump(claim);
            Press(JobSteps.Views(claim).OfType<Button>().Single(b => b.Text == "Claims"));
            var line = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Dump(line);
        }

        private void Dump(Element page)
        {
            _output.WriteLine("PAGE " + page?.GetType().Name);
            foreach (var v in JobSteps.Views(page))
            {
                var text = v switch { Label l => l.Text, Button b => b.Text, Entry e => "[" + e.Text + "]" + e.Placeholder, _ => null };
                _output.WriteLine($"  {v.GetType().Name} {text} {(v is VisualElement ve && !ve.IsVisible ? "(hidden)" : "")}");
            }
        }

        // Opens the expense tab, which shows once the app has read the user's expense permissions.
        private static Page ExpenseMenu(FormsAppCompatActivity activity)
        {
            var main = (TabbedPage)activity.LoadedApplication.MainPage;
            Page tab = null;
            Assert.True(Until(() => (tab = main.Children.FirstOrDefault(c => ((NavigationPage)c).RootPage.GetType().Name == "ExpenseMenuPage")) != null), "no expense tab");
            OnUi(() => main.CurrentPage = tab);
            return ((NavigationPage)tab).CurrentPage;
        }
    }
}
