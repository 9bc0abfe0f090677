/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiCityTicketOptionGroupTemplate : ContentView
    {
        public MultiCityTicketOptionGroupTemplate()
        {
            // Builds the child views declared in the XAML.
            InitializeComponent();
        }
    }
}
