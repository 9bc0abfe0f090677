using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.Air
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketOptionSelectionPage : ValdaDorPageBase<TicketOptionSelectionViewModel>
    {
        /// <summary>
        /// Code-behind for the ticket option selection screen; its view model type comes from
        /// ValdaDorPageBase.
        /// </summary>
        public TicketOptionSelectionPage()
        {
            // Builds the XAML-declared layout; named elements are null until this call has run.
            InitializeComponent();
        }
    }
}
