/*
 * Xamarin.Forms page whose generic base ties it to ViewSignatureViewModel; its XAML layout is
 * compiled at build time.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Signature;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Signature
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViewSignaturePage : ValdaDorPageBase<ViewSignatureViewModel>
	{
		public ViewSignaturePage()
		{
			// Builds the controls declared in the paired XAML; named elements stay null until it
			// runs.
			InitializeComponent();
		}
	}
}
