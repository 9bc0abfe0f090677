/*
 * Code-behind for a Syncfusion border view whose content is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.TravelSearchOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutTicketOptionTemplate : Syncfusion.XForms.Border.SfBorder
    {
        /// <summary>
        /// InitializeComponent builds the XAML-declared content; without it the border shows
        /// nothing.
        /// </summary>
        public CheckoutTicketOptionTemplate() => InitializeComponent();
    }
}
