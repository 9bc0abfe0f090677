/*
 * Code-behind for a Xamarin.Forms ViewCell whose content and layout are defined entirely in its
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Misc.AppMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationLogoutCell : ViewCell
    {
        public NavigationLogoutCell()
        {
            InitializeComponent();
        }
    }
}
