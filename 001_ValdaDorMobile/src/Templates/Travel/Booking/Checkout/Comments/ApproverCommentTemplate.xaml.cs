/*
 * Code-behind for a Syncfusion text input layout whose contents are declared in the paired,
 * compiled XAML.
 */
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Comments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApproverCommentTemplate : SfTextInputLayout
    {
        public ApproverCommentTemplate()
        {
            // Builds the XAML-declared children, so any code touching them must run after this
            // call.
            InitializeComponent();
        }
    }
}
