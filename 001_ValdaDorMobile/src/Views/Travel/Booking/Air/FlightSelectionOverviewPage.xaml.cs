/*
 * Code-behind for a XAML page whose base class is typed to FlightSelectionOverviewViewModel; it
 * only loads its markup.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;

namespace ValdaDor.Mobile.Views.Travel.Booking.Air
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlightSelectionOverviewPage : ValdaDorPageBase<FlightSelectionOverviewViewModel>
    {
        #region Constructors

        public FlightSelectionOverviewPage()
        {
            // Builds the controls declared in the XAML, which the attribute compiles ahead of
            // time; without this call the page shows nothing.
            InitializeComponent();
        }

        #endregion
    }
}
