using ValdaDor.Mobile.Platform;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using ValdaDor.Mobile.Views.Base;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewExpenseClaimPage : ValdaDorPageBase<NewExpenseClaimViewModel>
    {
       

    }
}
