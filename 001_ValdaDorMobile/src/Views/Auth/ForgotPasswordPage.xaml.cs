/*
 * Code-behind for a forgot-password page whose base class is parameterized with
 * ForgotPasswordViewModel; it only loads its compiled XAML.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ValdaDorPageBase<ForgotPasswordViewModel>
    {
        public ForgotPasswordPage()
        {
            // Builds the XAML-declared controls, so any code touching them must run after this
            // call.
            InitializeComponent();
        }
    }
}
