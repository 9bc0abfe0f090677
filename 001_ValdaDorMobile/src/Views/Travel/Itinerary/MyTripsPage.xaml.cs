using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    /// <summary>
    /// This view simply displays the trips of the user.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTripsPage : ValdaDor.Mobile.Platform.Base.View.ValdaDorPageBase<MyTripsViewModel>
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public MyTripsPage()
        {
            // Builds the page from its ahead-of-time compiled markup; named elements declared in
            // that markup are unset until this call returns.
            InitializeComponent();
        }
    }
}
