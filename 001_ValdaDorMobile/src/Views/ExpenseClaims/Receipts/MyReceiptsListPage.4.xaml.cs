using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyReceiptsListPage : ValdaDorPageBase<MyReceiptsListViewModel>
    {
    }
}
