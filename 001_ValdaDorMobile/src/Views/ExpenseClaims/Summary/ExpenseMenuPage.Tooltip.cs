using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    /// <summary>
    /// The chart's tooltip for the code build in ExpenseMenuPage.Layout.cs: a slice's total, as
    /// ExpenseMenuPage.TotalItemTemplate.cs lays it out.
    /// </summary>
    public partial class ExpenseMenuPage : ValdaDorPageBase<ExpenseMenuViewModel>
    {
        private object LoadTooltipTemplate() => CreateTotalItemTemplate().CreateContent();
    }
}
