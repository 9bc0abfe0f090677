using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;

using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmergencyAndMedicalDetailsPage : ValdaDorPageBase<EmergencyAndMedicalDetailsViewModel>
    {
        /// <summary>
        /// The page's data and actions come from EmergencyAndMedicalDetailsViewModel, given as the
        /// type argument to ValdaDorPageBase.
        /// </summary>
        public EmergencyAndMedicalDetailsPage()
        {
            // InitializeComponent must run first, since it builds the layout that the page's
            // bindings rely on.
            InitializeComponent();
        }
    }
}
