/*
 * Code-behind for a content view whose XAML is compiled at build time.
 */
using ValdaDor.Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Attachment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentCarouselControl : ContentView
    {
        public AttachmentCarouselControl()
        {
            // Builds the views declared in the XAML; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
