/*
 * Code-behind for a XAML page typed to PersonalDetailsViewModel through its generic base class,
 * with its XAML compiled at build time.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalDetailsPage : ValdaDorPageBase<PersonalDetailsViewModel>
    {
        public PersonalDetailsPage()
        {
            // Builds the page from its XAML; elements named in the XAML are not available until
            // this call runs.
            InitializeComponent();
        }
    }
}
