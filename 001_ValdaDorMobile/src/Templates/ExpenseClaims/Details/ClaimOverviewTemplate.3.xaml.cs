using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Detail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimOverviewTemplate : StackLayout
    {
    }
}
