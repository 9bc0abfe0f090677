/*
 * Code-behind for a XAML-compiled page, bound to FareSelectionViewModel through the generic page
 * base class.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.Air
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FareSelectionPage : ValdaDorPageBase<FareSelectionViewModel>
	{
		public FareSelectionPage()
		{
			// Builds the controls declared in the page's XAML; named elements are unset until this
			// call runs.
			InitializeComponent();
		}
	}
}
