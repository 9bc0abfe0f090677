/*
 * Code-behind for a XAML-compiled itinerary page whose generic base class is typed to
 * TripItineraryViewModel; the page adds no logic of its own.
 */
using Prism.Unity;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using Xamarin.Forms.Xaml;

using ValdaDor.Mobile.Platform.Base.View;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripItineraryPage : ValdaDorPageBase<TripItineraryViewModel>
    {
        public TripItineraryPage()
        {
            // Builds the page from its XAML, so named elements stay null until this call returns.
            InitializeComponent();
        }        
    }
}
