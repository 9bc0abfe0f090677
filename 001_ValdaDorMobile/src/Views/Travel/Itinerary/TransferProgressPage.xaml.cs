/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time, tied through its
 * generic base to TransferProgressViewModel.
 */
using ValdaDor.Mobile.Platform.Base;
using ValdaDor.Mobile.Platform.Base.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferProgressPage : ValdaDorPageBase<Platform.ViewModels.Travel.Itinerary.TransferProgressViewModel>
    {
        public TransferProgressPage()
        {
            // Loads the compiled XAML, so controls declared in markup exist only after this call.
            InitializeComponent();
        }
    }
}
