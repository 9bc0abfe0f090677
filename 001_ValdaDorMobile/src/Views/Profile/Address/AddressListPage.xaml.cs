/*
 * Code-behind for a XAML page whose view model type is set to AddressListViewModel through the
 * generic ValdaDorPageBase.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Address
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressListPage : ValdaDorPageBase<AddressListViewModel>
    {
        public AddressListPage()
        {
            // Builds the controls declared in the page's XAML, which the XamlCompilation attribute
            // compiles ahead of time.
            InitializeComponent();
        }
    }
}
