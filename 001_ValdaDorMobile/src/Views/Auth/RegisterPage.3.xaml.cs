/*
 * Page code-behind that ties the base page type to RegisterViewModel and loads its compiled XAML
 * layout.
 */
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ValdaDor.Mobile.Platform.Base.View.ValdaDorPageBase<RegisterViewModel>
    {
        public RegisterPage()
        {
            // Builds the XAML-declared controls, so it must run before any of them are used.
            InitializeComponent();
        }
    }
}
