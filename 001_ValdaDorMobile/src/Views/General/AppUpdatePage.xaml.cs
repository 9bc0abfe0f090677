/*
 * Code-behind for a compiled-XAML page whose generic base page is typed to AppUpdateViewModel.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.General;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppUpdatePage : ValdaDorPageBase<AppUpdateViewModel>
    {
        public AppUpdatePage()
        {
            // Builds the controls declared in this page's XAML.
            InitializeComponent();
        }
    }
}
