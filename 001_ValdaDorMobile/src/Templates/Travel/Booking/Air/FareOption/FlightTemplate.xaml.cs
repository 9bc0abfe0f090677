/*
 * Code-behind for a XAML view whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.FareOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlightTemplate
    {
        public FlightTemplate()
        {
            // Builds the view from its compiled markup; named elements are unset before this.
            InitializeComponent();
        }
    }
}
