/*
 * Xamarin.Forms code-behind for a page whose base class is given ContactDetailsViewModel as its
 * type argument, with its layout compiled from XAML.
 */
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailsPage : Platform.Base.View.ValdaDorPageBase<ContactDetailsViewModel>
    {
        public ContactDetailsPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
