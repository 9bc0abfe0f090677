/*
 * Code-behind for a XAML-compiled Xamarin.Forms page whose base class is typed with the flight
 * search view model.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.Air
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchFlightsPage : ValdaDorPageBase<SearchFlightsViewModel>
    {
        /// <summary>
        /// InitializeComponent builds the page from its XAML; without it the page shows nothing.
        /// </summary>
        public SearchFlightsPage() => InitializeComponent();
    }
}
