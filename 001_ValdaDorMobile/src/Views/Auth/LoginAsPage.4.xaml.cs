using Prism.AppModel;
using Prism.Events;
using Prism.Navigation;

using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;

using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAsPage : ValdaDorPageBase<LoginAsViewModel>
    {
    }
}
