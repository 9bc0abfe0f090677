/*
 * Xamarin.Forms view cell whose content is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Misc.AppMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationNormalCell : ViewCell
    {
        public NavigationNormalCell()
        {
            // Loads the XAML-declared content into this cell.
            InitializeComponent();
        }
    }
}
