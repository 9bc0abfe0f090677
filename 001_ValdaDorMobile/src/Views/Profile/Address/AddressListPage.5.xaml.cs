using Syncfusion.SfListView.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Address
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressListPage: ValdaDorPageBase<AddressListViewModel>
    {
    }
}
