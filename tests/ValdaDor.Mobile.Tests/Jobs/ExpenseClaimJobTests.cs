using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Pickers;
using ValdaDor.Mobile.Services.ServiceClient.Expense;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// The traveller opens the expense tab, starts a general expense claim, adds a meal line
    /// (category, currency and payment picked in their dialogs), saves the claim and sees its overview;
    /// the server then holds the claim with that line.
    /// </summary>
    [Collection("Server")]
    public class ExpenseClaimJobTests
    {
        private readonly ServerFixture _server;

        public ExpenseClaimJobTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public async Task A_traveller_creates_a_claim_with_one_line()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var main = (TabbedPage)activity.LoadedApplication.MainPage;
            // The expense tab shows once the app has read the user's expense permissions.
            Page tab = null;
            Assert.True(Until(() => (tab = main.Children.FirstOrDefault(c => ((NavigationPage)c).RootPage.GetType().Name == "ExpenseMenuPage")) != null), "no expense tab");
            OnUi(() => main.CurrentPage = tab);
            var menu = ((NavigationPage)main.CurrentPage).CurrentPage;
            Press(JobSteps.Views(menu).OfType<Button>().Single(b => b.Text == "New Claim Navigation"));

            // The type selector offers the general expense claim.
            var selector = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ClaimTypeSelectorPage", selector?.GetType().Name);
            Label general = null;
            Assert.True(Until(() => (general = JobSteps.Views(selector).OfType<Label>().FirstOrDefault(l => l.Text == "General Expense Claim")) != null));
            Tap(general);

            var claim = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("NewExpenseClaimPage", claim?.GetType().Name);
            var name = JobSteps.Views(claim).OfType<Entry>().Single();
            Type(name, "Client visit " + Guid.NewGuid().ToString("N").Substring(0, 6));
            var create = JobSteps.Views(claim).OfType<Button>().Single(b => b.Text == "Create Claim");
            Assert.False(create.IsVisible);
            Press(JobSteps.Views(claim).OfType<Button>().Single(b => b.Text == "Claims"));

            // The claim line: category, currency and payment from their pickers, supplier, reason and
            // amount; the slip date stays today, and the meal has no receipt.
            var line = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ExpenseClaimPage", line?.GetType().Name);
            Tap(JobSteps.Views(line).OfType<Label>().Single(l => l.StyleId == "ExpenseCategory"));
            Pick(activity, "Meals");
            Press(JobSteps.Views(line).OfType<Button>().Single(b => b.Text == "Select Exchange Rate"));
            Pick(activity, "ZAR");
            Tap(JobSteps.Views(line).OfType<Label>().Single(l => l.StyleId == "FormOfPayment"));
            Pick(activity, "Personal card");
            var entries = JobSteps.Views(line).OfType<Entry>().ToList();
            Type(entries.Single(e => e.StyleId == "SupplierName"), "Harbour Grill");
            Type(entries.Single(e => e.StyleId == "Reason"), "Lunch with the client");
            Type(entries.Single(e => e.StyleId == "LocalAmount"), "150");
            JobSteps.Views(line).OfType<Switch>().Single(s => ((Element)s.Parent).LogicalChildren.OfType<Label>().Any(l => l.Text == "Has No Receipt")).IsToggled = true;
            var noReceipt = JobSteps.Views(line).OfType<Label>().Single(l => l.Text == "No Receipt Reason");
            Type((Entry)((StackLayout)noReceipt.Parent).Children.SkipWhile(v => v != noReceipt).ElementAt(1), "Lost");
            Press(JobSteps.Views(line).OfType<Button>().Single(b => b.Text == "Save Item"));

            Assert.True(Until(() => Phone.CurrentPage(activity) == claim), "the line did not come back to the claim");
            Assert.True(Until(() => create.IsVisible), "the claim cannot be created");
            PageDialogs.Clear();
            Press(create);
            var overview = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ClaimDetailOverviewPage", overview?.GetType().Name);
            Assert.True(Until(() => ((dynamic)overview.BindingContext).ClaimDetails?.Name == name.Text), "the overview shows another claim");

            var expense = new ExpenseServiceClient(_server.Configuration);
            var session = await _server.Session();
            var saved = (await expense.GetClaimSummary(session)).ExpenseClaims.Single(c => c.Name == name.Text);
            var item = (await expense.GetClaimDetail(session, saved.CartId, 0)).Items.Single();
            Assert.Equal(150m, item.LocalAmount);
            Assert.Equal(1, item.Category.Id);
            Assert.Equal("Lost", item.NoReceiptReason);
        }

        // Selects the item with this text in the picker dialog on top, as a tap on its row does.
        private static void Pick(MainActivity activity, string text)
        {
            ValuePickerViewModel picker = null;
            Assert.True(Until(() => (picker = Phone.CurrentPage(activity).BindingContext as ValuePickerViewModel
                ?? JobSteps.Views(Phone.CurrentPage(activity)).OfType<View>().Select(v => v.BindingContext).OfType<ValuePickerViewModel>().FirstOrDefault()) != null), "no picker opened");
            IPickerValue item = null;
            Assert.True(Until(() => (item = picker.FilteredItemList?.FirstOrDefault(i => i.DisplayValue?.Contains(text) == true)) != null), $"the picker offers no {text}");
            OnUi(() => picker.SelectPickerValueClickCommand.Execute(item));
            Assert.True(Until(() => !(Phone.CurrentPage(activity).BindingContext is ValuePickerViewModel)));
        }
    }
}
