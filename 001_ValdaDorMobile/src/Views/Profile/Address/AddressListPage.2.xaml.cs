using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;

namespace ValdaDor.Mobile.Views.Profile.Address
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressListPage : ValdaDorPageBase<AddressListViewModel>
    {
    }
}
