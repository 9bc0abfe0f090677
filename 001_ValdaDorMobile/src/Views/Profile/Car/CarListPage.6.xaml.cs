using Prism.Navigation;
using Prism.Unity;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Commands;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.Messages;
using ValdaDor.Mobile.Platform.Services;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Car
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarListPage : ValdaDorPageBase<CarListViewModel>
    {
    }
}
