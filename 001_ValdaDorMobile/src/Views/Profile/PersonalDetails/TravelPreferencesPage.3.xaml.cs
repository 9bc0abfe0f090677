using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using ValdaDor.Mobile.Services.Theme;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPreferencesPage : ValdaDorPageBase<TravelPreferencesViewModel>
    {
    }
}
