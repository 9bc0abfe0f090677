/*
 * Hosts an image editor with its text and shape tools hidden, and hands the edited image stream to
 * the view model's save command. The save handler is attached when the page appears and removed
 * when it disappears.
 */
using Syncfusion.SfImageEditor.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.General;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageEditorPage : ValdaDorPageBase<ImageEditorViewModel>
    {
        public ImageEditorPage()
        {
            InitializeComponent();
            ImageEditor.SetToolbarItemVisibility("text,shape", false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ImageEditor.ImageSaving += editorImageSaving;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ImageEditor.ImageSaving -= editorImageSaving;
        }

        void editorImageSaving(object sender, ImageSavingEventArgs e)
        {
            ViewModel.SaveImageClickCommand.Execute(e.Stream);
            // Cancelling stops the editor's own save, so the view model command alone handles the
            // stream.
            e.Cancel = true;
        }
    }
}
