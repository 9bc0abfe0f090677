using System.Runtime.CompilerServices;
using Prism.Unity;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyReceiptsListPage : ValdaDorPageBase<MyReceiptsListViewModel>
    {
    }
}
