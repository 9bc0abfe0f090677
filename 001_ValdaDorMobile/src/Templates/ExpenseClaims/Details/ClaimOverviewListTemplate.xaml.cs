/*
 * Code-behind for a StackLayout whose layout is defined in XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClaimOverviewListTemplate : StackLayout
	{
		public ClaimOverviewListTemplate ()
		{
			// Builds the child views declared in the XAML, so it must run before they are used.
			InitializeComponent ();
		}
	}
}
