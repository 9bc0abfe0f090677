using ValdaDor.Mobile.Platform.Base.View;

using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;

using Xamarin.Forms;

using Xamarin.Forms.Xaml;



namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{

	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
	{
	}

}
