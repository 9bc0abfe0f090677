/*
 * Code-behind for a compiled XAML page whose base class is typed to ExpenseMenuListViewModel; the
 * constructor only builds the page.
 */
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel>
    {
        public ExpenseMenuListPage()
        {
            // Generated from the page's XAML, this call creates its controls, which are null until
            // it runs.
            InitializeComponent();
        }
    }
}
