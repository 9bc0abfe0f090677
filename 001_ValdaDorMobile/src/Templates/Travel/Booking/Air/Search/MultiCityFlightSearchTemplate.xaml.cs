/*
 * Code-behind for a StackLayout whose layout and child views come from compiled XAML markup.
 */
using ValdaDor.Mobile.Templates.Travel.Booking.Air.Search;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiCityFlightSearchTemplate : StackLayout
    {
        public MultiCityFlightSearchTemplate()
        {
            // Builds the children declared in XAML; named elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}
