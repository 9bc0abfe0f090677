using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Services.Fonts;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel>
    {
    }
}
