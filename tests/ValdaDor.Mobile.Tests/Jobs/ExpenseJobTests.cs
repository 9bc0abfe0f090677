using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LaunchDarkly.Sdk;
using LaunchDarkly.Sdk.Client;
using PhoneHost;
using Syncfusion.SfImageEditor.XForms;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.ServiceClient.Expense;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// Expenses as thandi does them from the expense tab: a receipt captured and filed, a new claim
    /// of two lines of which one is deleted, a line edited and linked to her trip from the claim's
    /// overview, and a claim submitted for approval that her approver pieter then finds among his
    /// non-travel approvals. The server holds each result.
    /// </summary>
    [Collection("Server")]
    public class ExpenseJobTests
    {
        private readonly ServerFixture _server;

        public ExpenseJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task A_receipt_is_captured_through_the_image_editor_categorised_and_saved()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var before = _server.Store.Receipts.Count;
            var receipts = OpenReceipts(activity, ExpenseMenu(activity));
            // The list uploads the receipt that the image editor hands back.
            await CaptureReceipt(activity, receipts);
            Assert.True(Until(() => JobSteps.Views(receipts).OfType<Label>().Any(l => l.IsVisible && l.Text?.StartsWith("Valdador") == true)), "the receipt is not listed");
            Assert.True(Until(() => _server.Store.Receipts.Count > before), "the receipt did not reach the server");

            // Opened again once uploaded, the list holds the server's copy, which she opens.
            receipts = ReopenReceipts(activity, receipts);
            Label row = null;
            Assert.True(Until(() => (row = JobSteps.Views(receipts).OfType<Label>().FirstOrDefault(l => l.IsVisible && l.Text?.StartsWith("Valdador") == true)) != null), "the uploaded receipt is not listed");

            Tap(row);
            var detail = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ReceiptDetailPage", detail?.GetType().Name);
            // The form is filled from the stored receipt while it loads; its Save button shows once it has.
            Button save = null;
            Assert.True(Until(() => (save = JobSteps.Views(detail).OfType<Button>().FirstOrDefault(b => b.Text == "Save")) != null), "the receipt's form did not load");
            Pick(activity, () => Tap(Text(detail, "Expense category")), "Meals");
            Pick(activity, () => Tap(Text(detail, "Form of payment")), "Personal card");
            Assert.Contains(JobSteps.Views(detail).OfType<Label>(), l => l.Text == "Meals");
            // The photo gave no supplier or total: saved without them, it stays and asks for them.
            Press(save);
            Assert.True(Until(() => new[] { "Enter a supplier name", "Enter slip total" }.All(m => WithRows(detail).OfType<Label>().Any(l => l.Text == m && OnScreen(l)))), "a receipt without a supplier or total is accepted");
            Assert.Same(detail, Phone.CurrentPage(activity));
            // The photo gave no supplier or total, so they and the reason that Meals asks for are typed.
            Type(EntryUnder(detail, "Supplier name"), "Harbour Grill");
            Type(EntryUnder(detail, "Reason"), "Client lunch");
            // 1200 is above Stationery's limit of 1000 but within that of Meals, chosen again after it.
            Pick(activity, () => Tap(Text(detail, "Expense category")), "Stationery");
            Type(EntryUnder(detail, "Amount, notes and attachments"), "1200");
            Pick(activity, () => Tap(Text(detail, "Expense category")), "Meals");
            Press(save);

            Assert.True(Until(() => Phone.CurrentPage(activity) == receipts), "the receipt was not saved");
            Assert.True(Until(() => _server.Store.Receipts.Any(r => r.Receipt.Category?.Id == 1)), "the server holds no categorised receipt");
        }

        [Fact]
        public async Task A_receipt_captured_while_the_server_is_down_is_uploaded_when_the_receipts_are_opened_again()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var before = _server.Store.Receipts.Count;
            var receipts = OpenReceipts(activity, ExpenseMenu(activity));
            LdClient.SetJsonFlag("current-server-status", LdValue.Parse("{ \"IsOnline\": false, \"Message\": \"Down for maintenance\" }"));
            try
            {
                await CaptureReceipt(activity, receipts);
                System.Threading.Thread.Sleep(500);
            }
            finally
            {
                LdClient.SetJsonFlag("current-server-status", LdValue.Null);
            }

            ReopenReceipts(activity, receipts);
            Assert.True(Until(() => _server.Store.Receipts.Count > before), "the receipt captured while the server was down never reached it");
        }

        [Fact]
        public async Task A_new_claim_is_made_with_two_lines_one_with_a_captured_receipt_and_one_deleted()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var name = "Client visit " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var menu = ExpenseMenu(activity);
            Assert.True(Until(() => JobSteps.Views(menu).OfType<Label>().Any(l => OnScreen(l) && (l.Text == "Tap a segment to view" || l.Text == "You have no claims, add one below"))), "the expense menu did not load");
            var menuBefore = JobSteps.Views(menu).ToList();
            var claim = StartClaim(activity, name);

            // A line with its category left empty is not saved.
            var line = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Press(ButtonOn(line, "Continue"));
            Assert.True(Until(() => Field(line, "Category").HasError), "an empty category is accepted");
            Assert.Same(line, Phone.CurrentPage(activity));
            // A total typed before its category is held to that category's limit once it is chosen.
            Type((InputView)Field(line, "Total Incl. Tax").InputView, "2000");
            Pick(activity, () => Tap(Field(line, "Category").InputView), "Meals");
            Assert.True(Until(() => JobSteps.Views(line).OfType<Label>().Any(l => l.Text == "The amount is above the allowed maximum" && OnScreen(l))), "a total above the category's limit is not flagged");
            FillLine(activity, line, "Meals", "150", noReceiptReason: "Lost");
            Press(ButtonOn(line, "Continue"));
            Assert.True(Until(() => Phone.CurrentPage(activity) == claim), "the first line did not come back to the claim");

            // A cleared name is asked for again and the claim cannot be created until it is typed.
            var nameEntry = JobSteps.Views(claim).OfType<Entry>().Single();
            Type(nameEntry, "");
            Assert.True(Until(() => JobSteps.Views(claim).OfType<Label>().Any(l => l.Text == "Enter a Claim Name" && OnScreen(l)) && !ButtonOn(claim, "Create Claim").IsVisible), "a claim without a name can be created");
            Type(nameEntry, name);
            var overview = CreateClaim(activity, claim);

            // The second line is added from the overview, its receipt photographed from the line itself.
            Press(JobSteps.Views(overview).OfType<Syncfusion.XForms.Buttons.SfButton>().Single(b => ((b.Content as Image)?.Source as FontImageSource)?.Glyph == "+"));
            line = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ExpenseClaimPage", line?.GetType().Name);
            FillLine(activity, line, "Taxi and ride share", "80");
            TakePhoto(() => Tap(Text(line, "Tap to Update or View")));
            Assert.True(Until(() => JobSteps.Views(line).OfType<Label>().Any(l => l.IsVisible && l.Text?.StartsWith("Valdador") == true)), "the photo is not on the line");
            Assert.Equal("Client meeting", ((Entry)Field(line, "Reason").InputView).Text);
            Press(ButtonOn(line, "Save"));
            Assert.True(Until(() => Phone.CurrentPage(activity) == overview), "the second line did not come back to the overview");
            Assert.True(Until(() => JobSteps.Views(overview).OfType<Label>().Any(l => decimal.TryParse(l.Text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var total) && total == 230m)), "the overview shows another total");
            var saved = await SavedClaim(name);
            Assert.Equal(new[] { 150m, 80m }, saved.Items.Select(i => i.LocalAmount).OrderByDescending(a => a));
            Assert.Single(saved.Items.Single(i => i.Category.Id == 2).Attachments);
            Assert.Equal("Lost", saved.Items.Single(i => i.Category.Id == 1).NoReceiptReason);
            Assert.Equal("Client meeting", saved.Items.Single(i => i.Category.Id == 2).Reason);

            // The first line is deleted from its own page; back on the menu the claim is shown.
            Tap(Text(overview, "Category: Meals"));
            line = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            var delete = ButtonOn(line, "Delete Item");
            Assert.True(Until(() => OnScreen(delete)), "the line offers no delete");
            PageDialogs.NextAlertAnswer = true;
            Press(delete);
            Assert.True(Until(() => Phone.CurrentPage(activity) == overview), "the deleted line did not come back to the overview");
            Assert.True(Until(() => Stored(_server, name).Items.Select(i => i.LocalAmount).SequenceEqual(new[] { 80m })), "the server still holds the deleted line");
            OnUi(() => activity.LoadedApplication.MainPage.SendBackButtonPressed());
            Assert.True(Until(() => Phone.CurrentPage(activity) == menu), "the back key did not return to the menu");
            Assert.True(Until(() => JobSteps.Views(menu).OfType<Label>().Any(l => l.Text == "Open Expenses/Allowance" && OnScreen(l) && !menuBefore.Contains(l))), "the menu does not show the new claim");
        }

        [Fact]
        public async Task A_line_is_edited_from_the_claims_overview()
        {
            var activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var name = "Training " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var overview = NewClaimOfOneLine(activity, name, "95");

            // The next day she finds the claim from the expense menu: its status slice, that status's list, the claim.
            activity = (MainActivity)SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var menu = ExpenseMenu(activity);
            Tap(Text(menu, "Open Expenses/Allowance"));
            var view = ButtonOn(menu, "View Open Expenses/Allowance");
            Assert.True(Until(() => view.IsVisible), "the slice offers no list");
            Press(view);
            var list = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            overview = TapThrough(activity, list, name);
            Assert.Equal("ClaimDetailOverviewPage", overview?.GetType().Name);
            Tap(Text(overview, "Category: Meals"));
            var line = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            var total = (InputView)Field(line, "Total Incl. Tax").InputView;
            Assert.True(Until(() => line.Title == "Edit Expense Item" && Around(total).OfType<VisualElement>().All(v => v.IsEnabled)), "the line cannot be edited");
            Type(total, "120");
            Pick(activity, () => Tap(Field(line, "Linked Trip").InputView), "Cape Town client visit");
            Press(ButtonOn(line, "Update"));
            Assert.True(Until(() => Phone.CurrentPage(activity) == overview), "the edited line did not come back to the overview");

            Assert.True(Until(() => Stored(_server, name).Items.Single().LocalAmount == 120m), "the server holds the old amount");
            lock (_server.Store.Sync)
                Assert.Equal(_server.Store.TravelCarts.Single(c => c.Name == "Cape Town client visit").Reference, Stored(_server, name).Items.Single().LinkedTrip?.TripReference);
        }

        [Fact]
        public void A_claim_is_submitted_for_approval_and_the_approver_sees_it()
        {
            var reference = SubmitInApp(_server, "Conference " + Guid.NewGuid().ToString("N").Substring(0, 6), "300");

            var activity = (MainActivity)SignIn(ServerFixture.Approver, ServerFixture.ApproverPassword);
            var tabs = OpenApprovals(activity);
            OnUi(() => tabs.CurrentPage = tabs.Children.Single(c => c.Title == "Non-Travel"));
            Assert.True(Until(() => JobSteps.Views(tabs.CurrentPage).OfType<Label>().Any(l => l.IsVisible && l.Text == reference)), "the approver does not see the claim");
        }

        /// <summary>
        /// thandi signs in, makes a claim of one line and submits it to her line manager with a note,
        /// first without accepting, which sends nothing; returns the claim's reference.
        /// </summary>
        internal static string SubmitInApp(ServerFixture server, string name, string amount)
        {
            var (activity, submit) = OpenSubmit(ServerFixture.Traveller, ServerFixture.TravellerPassword, name, amount);
            Press(ButtonOn(submit, "Submit"));
            Assert.True(Until(() => JobSteps.Views(submit).OfType<Label>().Any(l => l.IsVisible && !string.IsNullOrEmpty(l.Text) && l.TextColor != Color.Default && l.Text.Contains("accept", StringComparison.OrdinalIgnoreCase))), "no acceptance error is shown");
            Assert.Equal(CartStatusType.Open, Stored(server, name).Status.Type);
            PickManagerAndSubmit(activity, submit);
            Assert.True(Until(() => Stored(server, name).Status.Type == CartStatusType.Approval), "the claim was not submitted");
            return Stored(server, name).Reference;
        }

        /// <summary>The user signs in, makes a claim of one Meals line and opens its submission page, with a note typed.</summary>
        internal static (MainActivity, Page) OpenSubmit(string email, string password, string name, string amount)
        {
            var activity = (MainActivity)SignIn(email, password);
            var overview = NewClaimOfOneLine(activity, name, amount);
            Press(ButtonOn(overview, "Submit for approval"));
            var submit = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("SubmitForApprovalPage", submit?.GetType().Name);
            Type(JobSteps.Views(submit).OfType<Editor>().Single(), "Client workshop in Durban");
            Assert.True(Until(() => JobSteps.Views(submit).OfType<SfTextInputLayout>().Any(f => f.Hint == "Line manager *" && f.IsVisible)), "no line manager is asked");
            return (activity, submit);
        }

        /// <summary>Picks pieter as line manager, ticks the acceptance and presses Submit.</summary>
        internal static void PickManagerAndSubmit(MainActivity activity, Page submit)
        {
            Pick(activity, () => Tap(Field(submit, "Line manager *").InputView), "Pieter");
            OnUi(() => JobSteps.Views(submit).OfType<CheckBox>().Single(c => c.IsVisible).IsChecked = true);
            Press(ButtonOn(submit, "Submit"));
        }

        // Expense tab → New Claim → general claim, named by the user; the claim line page opens.
        // Receipts, tapped on the expense menu, opens her receipts list.
        private static Page OpenReceipts(MainActivity activity, Page menu)
        {
            Tap(Text(menu, "Receipts"));
            var receipts = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("MyReceiptsListPage", receipts?.GetType().Name);
            return receipts;
        }

        // Back to the expense menu and into Receipts again, which lists them afresh.
        private static Page ReopenReceipts(MainActivity activity, Page receipts)
        {
            var menu = receipts.Navigation.NavigationStack[0];
            ProfileJobTests.GoBack(activity, menu);
            return OpenReceipts(activity, menu);
        }

        // Add New Receipt takes a photo, which opens in the image editor; its save hands the image
        // back to the receipts list.
        private static async Task CaptureReceipt(MainActivity activity, Page receipts)
        {
            TakePhoto(() => Press(ButtonOn(receipts, "Add New Receipt")));
            var editor = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ImageEditorPage", editor?.GetType().Name);
            await OnUi(() => JobSteps.Views(editor).OfType<SfImageEditor>().Single().Save());
            Assert.True(Until(() => Phone.CurrentPage(activity) == receipts), "the editor did not return to the receipts");
        }

        private static Page StartClaim(MainActivity activity, string name)
        {
            Tap(Text(ExpenseMenu(activity), "New Claim"));
            var selector = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Label general = null;
            Assert.True(Until(() => (general = JobSteps.Views(selector).OfType<Label>().FirstOrDefault(l => l.Text == "General Expense Claim")) != null), "no general claim is offered");
            Tap(general);
            var claim = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("NewExpenseClaimPage", claim?.GetType().Name);
            Type(JobSteps.Views(claim).OfType<Entry>().Single(), name);
            Press(ButtonOn(claim, "Claims"));
            return claim;
        }

        private static Page NewClaimOfOneLine(MainActivity activity, string name, string amount)
        {
            var claim = StartClaim(activity, name);
            var line = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            FillLine(activity, line, "Meals", amount, noReceiptReason: "Lost");
            Press(ButtonOn(line, "Continue"));
            Assert.True(Until(() => Phone.CurrentPage(activity) == claim), "the line did not come back to the claim");
            return CreateClaim(activity, claim);
        }

        private static Page CreateClaim(MainActivity activity, Page claim)
        {
            var create = ButtonOn(claim, "Create Claim");
            Assert.True(Until(() => create.IsVisible), "the claim cannot be created");
            Press(create);
            var overview = Phone.WaitForPage(activity, Timeout, TimeSpan.FromSeconds(1));
            Assert.Equal("ClaimDetailOverviewPage", overview?.GetType().Name);
            return overview;
        }

        // Category and payment from their pickers, the supplier, reason and amount typed; without a
        // receipt the switch is set and a reason typed.
        private static void FillLine(MainActivity activity, Page line, string category, string amount, string noReceiptReason = null)
        {
            Pick(activity, () =>
            {
                Tap(Field(line, "Category").InputView);
                Assert.True(Until(() => new[] { "Office", "Subsistence", "Transport" }.All(g => JobSteps.Views(Phone.CurrentPage(activity)).OfType<Label>().Any(l => l.Text == g && OnScreen(l)))), "the categories are not shown under their groups");
            }, category);
            Pick(activity, () => Tap(Field(line, "Form of Payment").InputView), "Personal card");
            Type((InputView)Field(line, "Supplier").InputView, "Harbour Grill");
            Type((InputView)Field(line, "Reason").InputView, "Client meeting");
            Type((InputView)Field(line, "Total Incl. Tax").InputView, amount);
            if (noReceiptReason == null)
                return;
            var noReceipt = JobSteps.Views(line).OfType<Switch>().Single(s => ((Layout<View>)s.Parent).Children.OfType<Label>().Any(l => l.Text == "Has No Receipt"));
            var reasons = JobSteps.Views(line).OfType<SfTextInputLayout>().Where(f => f.Hint == "Reason" && f.IsVisible).ToList();
            OnUi(() => noReceipt.IsToggled = true);
            Assert.True(Until(() => JobSteps.Views(line).OfType<SfTextInputLayout>().Count(f => f.Hint == "Reason" && f.IsVisible) > reasons.Count), "no reason for the missing receipt is asked");
            Type((InputView)JobSteps.Views(line).OfType<SfTextInputLayout>().Last(f => f.Hint == "Reason" && f.IsVisible).InputView, noReceiptReason);
        }

        private async Task<ValdaDor.Mobile.Services.Models.Cart.CartType.ExpenseCart> SavedClaim(string name)
        {
            var expense = new ExpenseServiceClient(_server.Configuration);
            var session = await _server.Session();
            var summary = (await expense.GetClaimSummary(session)).ExpenseClaims.Single(c => c.Name == name);
            return await expense.GetClaimDetail(session, summary.CartId, 0);
        }

        // The claim as the server holds it now.
        private static ValdaDor.Mobile.Services.Models.Cart.CartType.ExpenseCart Stored(ServerFixture server, string name)
        {
            lock (server.Store.Sync)
                return server.Store.ExpenseCarts.Single(c => c.Name == name);
        }

        private static SfTextInputLayout Field(Page page, string hint) =>
            JobSteps.Views(page).OfType<SfTextInputLayout>().First(f => f.Hint == hint && f.IsVisible);

        // The views of the page with those in the rows of its tables, which a table holds apart
        // from its children.
        private static List<Element> WithRows(Page page)
        {
            var rows = JobSteps.Views(page).OfType<TableView>().SelectMany(t => OnUi(() => t.Root.SelectMany(s => s).OfType<ViewCell>().Select(c => c.View).ToList()));
            return JobSteps.Views(page).Concat(rows.SelectMany(JobSteps.Views)).ToList();
        }

        // The entry that the label reading this text heads.
        private static Entry EntryUnder(Page page, string label) =>
            JobSteps.Views(WithRows(page).OfType<Label>().First(l => l.Text == label && l.IsVisible).Parent).OfType<Entry>().First();

        private static Button ButtonOn(Page page, string text) =>
            JobSteps.Views(page).OfType<Button>().First(b => b.Text == text);

        private static Label Text(Page page, string text)
        {
            Label label = null;
            Assert.True(Until(() => (label = JobSteps.Views(page).OfType<Label>().FirstOrDefault(l => l.Text == text && l.IsVisible)) != null), $"{page?.GetType().Name} shows no {text}: " + string.Join("|", JobSteps.Views(page).OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text)));
            return label;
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
