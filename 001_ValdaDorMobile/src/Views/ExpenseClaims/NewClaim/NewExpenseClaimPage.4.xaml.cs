using ValdaDor.Mobile.Platform;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.PlatformModels;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewExpenseClaimPage : ValdaDorPageBase<NewExpenseClaimViewModel>
    {
    }
}
