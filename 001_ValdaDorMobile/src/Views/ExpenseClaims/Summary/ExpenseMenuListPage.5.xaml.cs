/*
 * Code-behind for a compiled XAML page typed to ExpenseMenuListViewModel through its generic base
 * class; its own code only loads the markup.
 */
using ValdaDor.Mobile.Platform.Base.View;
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
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
