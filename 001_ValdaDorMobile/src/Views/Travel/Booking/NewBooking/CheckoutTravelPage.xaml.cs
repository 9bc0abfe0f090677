/*
 * Code-behind for a compiled-XAML Xamarin.Forms page, bound to CheckoutTravelViewModel through its
 * generic base page.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutTravelPage : ValdaDorPageBase<CheckoutTravelViewModel>
    {
        public CheckoutTravelPage()
        {
            // Builds the controls declared in the XAML; named control fields stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
