using Syncfusion.SfRotator.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiCityTicketOptionGroupTemplate : ContentView
    {
    }
}
