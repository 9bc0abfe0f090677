/*
 * Defines the page for a new expense claim, typed to its view model through the generic page base;
 * its constructor does nothing but call BuildLayout, so the page's content comes from that call.
 */
using Syncfusion.DataSource;
using Syncfusion.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using ValdaDor.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewExpenseClaimPage : ValdaDorPageBase<NewExpenseClaimViewModel>
    {
        public NewExpenseClaimPage()
        {
            BuildLayout();
        }
    }
}
