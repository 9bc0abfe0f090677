using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    /// <summary>
    /// The names the page gives itself and its search entry, and the loaders of its two claim row
    /// templates, used by the code build in ExpenseMenuListPage.cs; the rows are those that
    /// ExpenseMenuListPage.ClaimSummary.cs and ExpenseMenuListPage.ForexClaimSummary.cs build.
    /// </summary>
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel>
    {
        private ExpenseMenuListPage ClaimList;
        private Entry SearchBoxEntry;

        private sealed class ExpenseClaimTemplateLoader
        {
            internal object[] parentValues;
            internal ExpenseMenuListPage root;

            internal object LoadDataTemplate() => CreateClaimSummaryView();
        }

        private sealed class ForexClaimTemplateLoader
        {
            internal object[] parentValues;
            internal ExpenseMenuListPage root;

            internal object LoadDataTemplate() => root.CreateForexClaimSummaryTemplate().CreateContent();
        }
    }
}
