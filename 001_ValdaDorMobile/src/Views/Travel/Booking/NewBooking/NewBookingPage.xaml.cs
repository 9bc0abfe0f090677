/*
 * Code-behind for a build-time-compiled XAML page whose generic base class takes
 * NewBookingViewModel as its type argument.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewBookingPage : ValdaDorPageBase<NewBookingViewModel>
    {
        public NewBookingPage()
        {
            // Builds the controls declared in the paired XAML, so named elements exist only after
            // this call.
            this.InitializeComponent();
        }
    }
}
