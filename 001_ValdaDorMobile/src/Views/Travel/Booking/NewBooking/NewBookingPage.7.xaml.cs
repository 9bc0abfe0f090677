using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewBookingPage : ValdaDorPageBase<NewBookingViewModel>
    {
    }
}
