/*
 * Code-behind for a login page whose XAML is compiled ahead of time, tagged with the login theme
 * category, with LoginAsViewModel as its base's type argument.
 */
using ValdaDor.Mobile.Platform.Attribute;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    [ThemeCategory( ThemeCategory.Login )]
    public partial class LoginAsPage : ValdaDorPageBase<LoginAsViewModel>
    {
        public LoginAsPage()
        {
            // Builds the controls declared in the paired XAML; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
