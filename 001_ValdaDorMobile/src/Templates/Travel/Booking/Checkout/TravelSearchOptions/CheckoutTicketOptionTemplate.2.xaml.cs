using Syncfusion.XForms.Border;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.TravelSearchOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutTicketOptionTemplate : SfBorder
    {
    }
}
