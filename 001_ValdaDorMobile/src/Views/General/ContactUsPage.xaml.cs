/*
 * Xamarin.Forms page code-behind whose XAML is compiled at build time, with its base class typed
 * to ContactUsViewModel.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.General;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ValdaDorPageBase<ContactUsViewModel>
    {
        public ContactUsPage()
        {
            // Builds the page from its XAML, which must happen before any named element is used.
            InitializeComponent();
        }
    }
}
