/*
 * Code-behind for an address detail page tied by its base class to AddressDetailViewModel.
 */
using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;
using Xamarin.Forms.Xaml;


namespace ValdaDor.Mobile.Views.Profile.Address
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddressDetailPage : Platform.Base.View.ValdaDorPageBase<AddressDetailViewModel>
	{
		public AddressDetailPage()
		{
			// Builds the page's compiled XAML elements.
			InitializeComponent();
		}
	}
}
