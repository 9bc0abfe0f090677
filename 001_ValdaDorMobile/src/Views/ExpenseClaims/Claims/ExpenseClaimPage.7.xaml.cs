using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        /// <summary>
        /// Page for one expense claim; its view model type comes from the ValdaDorPageBase type
        /// argument.
        /// </summary>
        public ExpenseClaimPage()
        {
            // Builds the XAML-defined controls; must run before anything touches named elements.
            InitializeComponent();
        }
    }
}
