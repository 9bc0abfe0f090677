/*
 * Xamarin.Forms page typed to TravelPreferencesViewModel via its generic base, laid out in XAML
 * compiled at build time.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPreferencesPage : ValdaDorPageBase<TravelPreferencesViewModel>
    {
        /// <summary>
        /// InitializeComponent builds the XAML-defined controls; without it the page shows none.
        /// </summary>
        public TravelPreferencesPage() => InitializeComponent();
    }
}
