/*
 * Code-behind for a profile menu page that passes ProfileMenuViewModel to its generic base page;
 * the XAML is compiled at build time.
 */
using Syncfusion.ListView.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileMenuPage : ValdaDorPageBase<ProfileMenuViewModel>
    {
        public ProfileMenuPage()
        {
            // Builds the controls declared in the XAML, so named elements from it can only be used
            // after this call.
            InitializeComponent();
        }
    }
}
