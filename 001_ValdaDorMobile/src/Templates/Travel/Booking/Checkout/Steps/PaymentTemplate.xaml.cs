/*
 * Code-behind for a compiled XAML view; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentTemplate
    {
	    public PaymentTemplate ()
		{
			// Named XAML elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
