using Syncfusion.SfRotator.XForms;
using ValdaDor.Mobile.Helpers;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.TrasactionDetail.Models;
using ValdaDor.Mobile.Utility;
using ValdaDor.Mobile.ViewModels.Messages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Attachment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentCarouselControl : ContentView
    {
        #region Private Member

        #endregion
    }
}
