using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PhoneHost;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Droid;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.ServiceClient.Expense;
using ValdaDor.Mobile.Services.ServiceClient.Messages;
using ValdaDor.Mobile.Tests.Server;
using static ValdaDor.Mobile.Tests.Jobs.JobSteps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ValdaDor.Mobile.Tests.Jobs
{
    /// <summary>
    /// Approvals: thandi submits two claims to her approver in the app; pieter signs in, opens the approvals
    /// from home, finds both on the non-travel tab, opens each on the server's approval page in the
    /// app's web view, approves one and declines the other, and the server holds both decisions.
    /// </summary>
    [Collection("Server")]
    public class ApprovalJobTests
    {
        private readonly ServerFixture _server;

        public ApprovalJobTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task The_approver_approves_one_claim_and_declines_another()
        {
            var approved = await SubmitClaim("Approval job taxi", 120);
            var declined = await SubmitClaim("Approval job dinner", 480);

            var activity = (MainActivity)SignIn(ServerFixture.Approver, ServerFixture.ApproverPassword);
            var tabs = OpenApprovals(activity);
            Assert.Equal(new[] { "Travel", "Non-Travel", "Super" }, tabs.Children.Select(c => c.Title));
            OnUi(() => tabs.CurrentPage = tabs.Children.Single(c => c.Title == "Non-Travel"));
            var nonTravel = tabs.CurrentPage;

            await Decide(activity, nonTravel, approved, "approve");
            Assert.True(Until(() => Row(nonTravel, approved, "Approved")), "the approved claim does not show as approved");
            await Decide(activity, nonTravel, declined, "decline");
            Assert.True(Until(() => Row(nonTravel, declined, "Declined")), "the declined claim does not show as declined");

            var session = await _server.Session();
            var claims = (await new ExpenseServiceClient(_server.Configuration).GetClaimSummary(session)).ExpenseClaims;
            Assert.Equal(CartStatusType.Verified, claims.Single(c => c.Reference == approved).Status.Type);
            Assert.Equal(CartStatusType.Rejected, claims.Single(c => c.Reference == declined).Status.Type);

            // The notification of a request, tapped, opens that approval.
            TapNotification(activity, "Approval needed", "ApprovalWebPage");
            var web = JobSteps.Views(Phone.CurrentPage(activity)).OfType<WebView>().Single();
            Assert.True(Until(() => web.Source is UrlWebViewSource { Url: not null }));
            Assert.Contains(_server.Store.Approvals, a => ((UrlWebViewSource)web.Source).Url.Contains("flowGuid=" + a.FlowGuid));
        }

        [Fact]
        public void An_audit_approver_is_asked_for_only_when_a_line_needs_audit()
        {
            var company = _server.Store.Company;
            var meals = company.ExpenseCategories.Single(c => c.Code == "MEAL");
            var anna = _server.Store.FindUser("anna@valdademo.test");
            company.ExpenseFlows.Add(new BackendServer.SeedFlow { Id = 66, FlowTypeName = "Audit approval", IsActive = true, ApproverIds = new List<int> { anna.Id } });
            meals.AlwaysAudit = true;
            try
            {
                // Under the audit value no audit approver is asked, and the claim goes to her line manager.
                var (activity, submit) = ExpenseJobTests.OpenSubmit(ServerFixture.Traveller, ServerFixture.TravellerPassword, "Audit job lunch", "300");
                Assert.Null(FlowField(submit, "Audit approval"));
                Assert.DoesNotContain(anna.Id, Submit(activity, submit, "Audit job lunch").ApproverIds);

                // At the audit value she picks the audit approver, who gets the request too.
                (activity, submit) = ExpenseJobTests.OpenSubmit(ServerFixture.Traveller, ServerFixture.TravellerPassword, "Audit job banquet", "900");
                Assert.True(Until(() => FlowField(submit, "Audit approval") != null), "no audit approver is asked");
                Pick(activity, () => Tap(FlowField(submit, "Audit approval").InputView), "Anna");
                Assert.Contains(anna.Id, Submit(activity, submit, "Audit job banquet").ApproverIds);
            }
            finally
            {
                company.ExpenseFlows.RemoveAll(f => f.Id == 66);
                meals.AlwaysAudit = false;
            }
        }

        [Fact]
        public void A_refused_submission_is_not_reported_as_a_success()
        {
            // pieter approves for himself alone, so the server refuses his own claim.
            var (activity, submit) = ExpenseJobTests.OpenSubmit(ServerFixture.Approver, ServerFixture.ApproverPassword, "Own claim dinner", "200");
            ExpenseJobTests.PickManagerAndSubmit(activity, submit);
            Assert.True(Until(() => PageDialogs.Shown.Any(d => d.Page == submit)), "the refusal is not shown");
            Assert.NotEqual("Success", PageDialogs.Shown.Single(d => d.Page == submit).Title);
            lock (_server.Store.Sync)
                Assert.Equal(CartStatusType.Open, _server.Store.ExpenseCarts.Single(c => c.Name == "Own claim dinner").Status.Type);
        }

        /// <summary>Picks her line manager, accepts, submits and returns the approval that the server started.</summary>
        private BackendServer.ApprovalRequest Submit(MainActivity activity, Page submit, string name)
        {
            ExpenseJobTests.PickManagerAndSubmit(activity, submit);
            Assert.True(Until(() => Phone.CurrentPage(activity) != submit), "the claim was not submitted: " + string.Join("|", PageDialogs.Shown.Select(d => d.Title + ": " + d.Message)));
            lock (_server.Store.Sync)
            {
                var claim = _server.Store.ExpenseCarts.Single(c => c.Name == name);
                return _server.Store.Approvals.Single(a => !a.IsTravel && a.CartId == claim.Id);
            }
        }

        /// <summary>The approval flow field with this hint that the user sees, or null.</summary>
        private static SfTextInputLayout FlowField(Page page, string hint) =>
            JobSteps.Views(page).OfType<SfTextInputLayout>().FirstOrDefault(f => f.Hint == hint && OnScreen(f));

        /// <summary>Whether the tab's list shows the approval's row with this status.</summary>
        private static bool Row(Page tab, string reference, string status) =>
            JobSteps.Views(tab).OfType<Label>().Where(l => l.Text == reference && l.IsVisible)
                .Select(l => Around(l).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
                .Any(row => JobSteps.Views(row).OfType<Label>().Any(l => l.Text == status));

        /// <summary>thandi makes a claim of one line in the app and submits it to her approver.</summary>
        private Task<string> SubmitClaim(string name, decimal amount) =>
            Task.FromResult(ExpenseJobTests.SubmitInApp(_server, name, amount.ToString(System.Globalization.CultureInfo.InvariantCulture)));

        /// <summary>
        /// Taps the claim on the tab, and in the web view the app opens presses the page's approve
        /// or decline button; the page then sends the web view back to the app's approval list.
        /// </summary>
        internal static async Task Decide(MainActivity activity, Page tab, string reference, string decision)
        {
            Assert.True(Until(() => Row(tab, reference, "Awaiting approval")), $"{reference} does not wait on the tab");
            Tap(JobSteps.Views(tab).OfType<Label>().First(l => l.Text == reference));
            Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name == "ApprovalWebPage"), "the approval page did not open");
            var page = Phone.CurrentPage(activity);
            Assert.True(Until(() => page.Title == $"Approval #{reference}"), $"the approval page is titled {page.Title}");
            var web = JobSteps.Views(page).OfType<WebView>().Single();
            Assert.True(Until(() => web.Source is UrlWebViewSource { Url: not null }));
            var url = ((UrlWebViewSource)web.Source).Url;

            using var http = new HttpClient();
            Assert.Contains(reference, await http.GetStringAsync(url));
            var answer = await (await http.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { ["decision"] = decision, ["comment"] = "Job test" }))).Content.ReadAsStringAsync();
            Assert.Contains("valdador://ApprovalList", answer);
            ((IWebViewController)web).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, "valdador://ApprovalList"));
            Assert.True(Until(() => Phone.CurrentPage(activity)?.GetType().Name != "ApprovalWebPage"), "the web view did not return to the list");
        }
    }
}
