using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;

using ValdaDor.Mobile;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Submit;

namespace ValdaDor.Mobile.Views.Approvals.Submit
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SubmitForApprovalPage : ValdaDorPageBase<SubmitForApprovalViewModel>
	{
	}
}
