using ValdaDor.Mobile.Platform;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PersonalDetailsPage : ValdaDorPageBase<PersonalDetailsViewModel>
	{
	}
}
