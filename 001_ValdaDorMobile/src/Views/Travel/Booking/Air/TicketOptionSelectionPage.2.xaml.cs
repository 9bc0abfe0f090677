using System.Diagnostics.CodeAnalysis;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.Air
{
    /// <summary>
    /// Ticket option selection page containing the ticket list and search filters
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketOptionSelectionPage : ValdaDorPageBase<TicketOptionSelectionViewModel>
    {

        #region Constructor

        /// <summary>
        /// Ticket option selection page constructor
        /// </summary>
        public TicketOptionSelectionPage()
        {

            // Builds the XAML-declared visual tree and named elements; it must run before any code
            // touches those elements. XamlCompilation compiles the markup at build time, so markup
            // errors fail the build.
            InitializeComponent();
        }

        #endregion

    }

}
