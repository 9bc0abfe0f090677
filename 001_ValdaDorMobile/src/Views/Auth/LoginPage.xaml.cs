/*
 * XAML-compiled page whose generic base class is typed with LoginViewModel; the constructor only
 * loads its markup.
 */
using ValdaDor.Mobile.Platform.Base.View;

using ValdaDor.Mobile.Platform.ViewModels.Auth;

using Xamarin.Forms.Xaml;



namespace ValdaDor.Mobile.Views.Auth

{

	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class LoginPage : ValdaDorPageBase<LoginViewModel>

	{

		public LoginPage ()

		{

			// Builds the page's elements from its XAML; named elements are null until this runs.
			InitializeComponent ();

		}



	}

}
