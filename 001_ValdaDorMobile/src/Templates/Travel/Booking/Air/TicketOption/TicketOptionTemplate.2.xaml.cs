using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketOption
{
    public partial class TicketOptionTemplate : global::Syncfusion.XForms.Border.SfBorder
    {
    }
}
