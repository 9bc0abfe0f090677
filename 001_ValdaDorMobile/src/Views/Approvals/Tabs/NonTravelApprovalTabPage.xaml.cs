/*
 * Code-behind for a compiled XAML page whose base class is typed with
 * NonTravelApprovalTabViewModel.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Tabs;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Approvals.Tabs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NonTravelApprovalTabPage : ValdaDorPageBase<NonTravelApprovalTabViewModel>
	{
		public NonTravelApprovalTabPage()
		{
			// Builds the controls declared in the paired XAML; named elements stay null until this
			// runs.
			InitializeComponent();
		}
	}
}
