using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ValdaDor.Mobile.Common;
using ValdaDor.Mobile.Common.Enum;
using ValdaDor.Mobile.Common.Message;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Data;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using ValdaDor.Mobile.Platform.Models.Api.Entity;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel>
    {
        public ExpenseMenuListPage()
        {
            // Loads the layout declared in this page's XAML; named elements stay null until this
            // call has run.
            InitializeComponent();
        }
    }
}
