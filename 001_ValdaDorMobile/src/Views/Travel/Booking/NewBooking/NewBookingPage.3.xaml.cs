using Syncfusion.SfSignaturePad.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    public partial class NewBookingPage : ValdaDorPageBase<NewBookingViewModel>
    {
        
    }
}
