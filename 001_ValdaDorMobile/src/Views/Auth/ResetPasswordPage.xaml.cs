/*
 * Code-behind for a password-reset page whose generic base ties it to ResetPasswordViewModel, with
 * its XAML compiled at build time.
 */
using System.CodeDom.Compiler;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ValdaDorPageBase<ResetPasswordViewModel>
    {
        public ResetPasswordPage()
        {
            // Builds the page's controls from the XAML, so named elements are usable only after
            // this call.
            InitializeComponent();
        }
    }
}
