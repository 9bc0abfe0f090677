/*
 * Loads this content view's layout at runtime from the XAML markup tied to its type.
 */
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
    public partial class ReturnTicketSearchOptionTemplate : ContentView
    {
        private void __InitComponentRuntime()
        {
            // Fills in this existing instance instead of creating a new view.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ReturnTicketSearchOptionTemplate));
        }
    }
}
