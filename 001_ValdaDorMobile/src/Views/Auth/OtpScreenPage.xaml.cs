/*
 * Page for the OTP screen, built on ValdaDorPageBase with OtpScreenViewModel as its type argument.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;

namespace ValdaDor.Mobile.Views.Auth
{
    public partial class OtpScreenPage : ValdaDorPageBase<OtpScreenViewModel>
    {
        public OtpScreenPage()
        {
            // Builds the controls declared in this page's XAML.
            InitializeComponent();
        }
    }
}
