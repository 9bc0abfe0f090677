/*
 * Page code-behind for choosing ticket options, typed to TicketOptionSelectionViewModel through
 * the generic page base, with its layout compiled from XAML.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.Air
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketOptionSelectionPage : ValdaDorPageBase<TicketOptionSelectionViewModel>
    {
        public TicketOptionSelectionPage()
        {
            // Loads the compiled XAML layout; named controls from the markup stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
