/*
 * Code-behind for a XAML page typed to AppEntryPointViewModel through the generic page base, with
 * its markup compiled ahead of time.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppEntryPointPage : ValdaDorPageBase<AppEntryPointViewModel>
    {
        public AppEntryPointPage()
        {
            // Builds the page's controls from the compiled XAML.
            InitializeComponent();
        }
    }
}
