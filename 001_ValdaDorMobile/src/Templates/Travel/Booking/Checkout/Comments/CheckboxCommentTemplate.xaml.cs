/*
 * Code-behind for a Grid-based view whose layout and children come from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Comments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckboxCommentTemplate : Grid
    {
        public CheckboxCommentTemplate()
        {
            // Builds the XAML-defined children; named elements stay unset until this call runs.
            InitializeComponent();
        }
    }
}
