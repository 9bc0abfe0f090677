using ValdaDor.Mobile.Platform.Base.View;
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
