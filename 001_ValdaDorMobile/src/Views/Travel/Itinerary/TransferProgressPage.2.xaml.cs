/*
 * Code-behind for a XAML page typed to TransferProgressViewModel through the generic page base,
 * with its markup compiled at build time.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferProgressPage : ValdaDorPageBase<TransferProgressViewModel>
    {
        public TransferProgressPage()
        {
            // Builds the page's compiled XAML tree; named elements from the markup are null until
            // this call has run.
            InitializeComponent();
        }
    }
}
