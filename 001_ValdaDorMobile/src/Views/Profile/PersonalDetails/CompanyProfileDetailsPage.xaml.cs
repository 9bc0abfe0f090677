/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time, typed through its
 * generic base with CompanyProfileDetailsViewModel.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompanyProfileDetailsPage : ValdaDorPageBase<CompanyProfileDetailsViewModel>
    {
        public CompanyProfileDetailsPage()
        {
            // Builds the controls declared in the XAML; named elements are null until this
            // returns.
            InitializeComponent();
        }
    }
}
