/*
 * A Frame whose content is defined entirely by its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingSuccessDialog : Frame
    {
        public BookingSuccessDialog()
        {
            // Builds the children declared in the XAML; without this call the frame stays empty.
            this.InitializeComponent();
        }
    }
}
