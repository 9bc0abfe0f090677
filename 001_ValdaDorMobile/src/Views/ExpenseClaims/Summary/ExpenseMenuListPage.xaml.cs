/*
 * Code-behind for a compiled-XAML Xamarin.Forms page whose generic base class is typed to
 * ExpenseMenuListViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel>
    {
        public ExpenseMenuListPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows none of
            // its markup.
            InitializeComponent();
        }
    }
}
