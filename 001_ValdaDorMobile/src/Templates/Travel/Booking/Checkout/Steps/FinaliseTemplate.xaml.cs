/*
 * Code-behind for a StackLayout whose content comes from compiled XAML; constructing it loads that
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinaliseCheckoutTemplate : StackLayout
    {
        public FinaliseCheckoutTemplate()
        {
            // Creates the child views declared in the paired XAML; without this call the layout
            // has no children.
            InitializeComponent();
        }
    }
}
