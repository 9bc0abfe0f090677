/*
 * Xamarin.Forms page typed by TravelApprovalTabViewModel through the generic page base, with its
 * XAML compiled at build time.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Tabs;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Approvals.Tabs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TravelApprovalTabPage : ValdaDorPageBase<TravelApprovalTabViewModel>
	{
		public TravelApprovalTabPage()
		{
			// Builds the elements declared in the page's XAML.
			InitializeComponent();
		}
	}
}
