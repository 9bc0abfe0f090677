using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    /// <summary>
    /// The chart's tooltip for the code build in ExpenseMenuPage.2.xaml.cs: a slice's total, as
    /// ExpenseMenuPage.3.xaml.cs lays it out.
    /// </summary>
    public partial class ExpenseMenuPage : ValdaDorPageBase<ExpenseMenuViewModel>
    {
        private object LoadTooltipTemplate() => CreateTotalItemTemplate().CreateContent();
    }
}
