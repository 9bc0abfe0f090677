/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NormalFlightSearchTemplate : ContentView
    {
        public NormalFlightSearchTemplate()
        {
            // Builds the XAML-declared controls, which don't exist before this call.
            InitializeComponent();
        }
    }
}
