/*
 * Code-behind for a compiled-XAML Xamarin.Forms page whose base class is typed with
 * CarDetailViewModel.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Car
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarDetailPage : ValdaDorPageBase<CarDetailViewModel>
	{
		public CarDetailPage()
		{
			// Builds the controls declared in the XAML, so named elements exist only after this
			// call.
			InitializeComponent();
		}
	}
}
