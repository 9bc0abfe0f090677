using Syncfusion.XForms.Border;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.TravelSearchOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutTicketOptionTemplate : SfBorder
    {
    }
}
