using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Address
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetailPage : Platform.Base.View.ValdaDorPageBase<AddressDetailViewModel>
    {

    }
}
