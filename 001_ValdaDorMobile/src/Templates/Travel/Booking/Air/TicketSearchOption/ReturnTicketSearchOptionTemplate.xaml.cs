/*
 * Code-behind for a Xamarin.Forms view whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnTicketSearchOptionTemplate : ContentView
    {
        public ReturnTicketSearchOptionTemplate()
        {
            // Builds the XAML-defined children, so code using named elements must run after this
            // call.
            InitializeComponent();
        }
    }
}
