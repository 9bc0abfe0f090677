/*
 * Code-behind for a XAML-compiled view; constructing it just loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Comments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentCommentTemplate
    {
        public AttachmentCommentTemplate()
        {
            // Builds the controls declared in the paired XAML before the view can be used.
            InitializeComponent();
        }
    }
}
