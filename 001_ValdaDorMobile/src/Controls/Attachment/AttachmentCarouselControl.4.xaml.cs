/*
 * Defines a Xamarin.Forms content view whose layout comes from XAML compiled at build time; its
 * constructor only loads that layout.
 */
using ValdaDor.Mobile.Platform.Models.Constants.User;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Identity;
using ValdaDor.Mobile.Repository.Contracts;
using ValdaDor.Mobile.Services.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Attachment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentCarouselControl : ContentView
    {
        public AttachmentCarouselControl()
        {
            // Builds the view tree from the XAML, so any code added later in this constructor must
            // follow this call to see named elements.
            InitializeComponent();
        }
    }
}
