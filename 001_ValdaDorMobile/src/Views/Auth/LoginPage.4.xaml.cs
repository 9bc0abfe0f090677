using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ValdaDor.Mobile.Platform.Base.View;

using ValdaDor.Mobile.Platform.ViewModels.Auth;

namespace ValdaDor.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ValdaDorPageBase<LoginViewModel>
    {
    }
}
