/*
 * Xamarin.Forms code-behind page, typed to LoginAsViewModel through its generic base, that only
 * loads its XAML layout.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    public partial class LoginAsPage : ValdaDorPageBase<LoginAsViewModel>
    {
        public LoginAsPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
