/*
 * Code-behind for a menu page whose XAML is compiled at build time, typed by AppMenuViewModel
 * through the generic page base.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.AppCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.AppCore
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMenuPage : ValdaDorPageBase<AppMenuViewModel>
    {
        public AppMenuPage()
        {
            // Loads the controls declared in the matching XAML; must run before any of them are
            // used.
            InitializeComponent();
        }
    }
}
