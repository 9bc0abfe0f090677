using ValdaDor.Mobile.Enums;
using ValdaDor.Mobile.Platform.Extensions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPreferencesPage : Platform.Base.View.ValdaDorPageBase<TravelPreferencesViewModel>
    {
        /// <summary>
        /// The constructor has an empty body, so all page setup is left to ValdaDorPageBase, typed
        /// to TravelPreferencesViewModel.
        /// </summary>
        public TravelPreferencesPage()
        {
        }
    }
}
