/*
 * Xamarin.Forms page code-behind, typed to RegisterViewModel through ValdaDorPageBase, whose
 * constructor only loads the XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;

namespace ValdaDor.Mobile.Views.Auth
{
    public partial class RegisterPage : ValdaDorPageBase<RegisterViewModel>
    {
        /// <summary>The Submit button; InitializeComponent sets it.</summary>
        private Syncfusion.XForms.Buttons.SfButton LoginButton;

        public RegisterPage()
        {
            // Keep this first: XAML-defined elements exist only after it returns.
            InitializeComponent();
        }
    }
}
