/*
 * Code-behind for a XAML-compiled Syncfusion text input layout used to enter a checkout comment.
 */
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Comments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextCommentTemplate : SfTextInputLayout
    {
        public TextCommentTemplate()
        {
            // Loads the paired XAML markup; named child elements don't exist until this runs.
            InitializeComponent();
        }
    }
}
