/*
 * Code-behind for a Xamarin.Forms Frame whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.PushNotifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushNotificationConfirmationDialog : Xamarin.Forms.Frame
    {
        public PushNotificationConfirmationDialog()
        {
            // Builds the XAML-declared children; without this call the frame stays empty.
            InitializeComponent();
        }
    }
}
