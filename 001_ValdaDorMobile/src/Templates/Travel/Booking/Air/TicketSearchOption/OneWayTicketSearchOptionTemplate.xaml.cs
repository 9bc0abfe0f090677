/*
 * Code-behind for a Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneWayTicketSearchOptionTemplate : ContentView
    {
        public OneWayTicketSearchOptionTemplate()
        {
            // Builds the children declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
