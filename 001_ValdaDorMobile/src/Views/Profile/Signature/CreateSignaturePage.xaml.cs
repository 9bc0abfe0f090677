/*
 * Code-behind for a signature page whose button and stroke events drive the SignaturePad control
 * and hand off to the view model, showing action buttons once a stroke completes and hiding them
 * after clearing.
 */
using Syncfusion.XForms.SignaturePad;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Signature;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Signature
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateSignaturePage : ValdaDorPageBase<CreateSignatureViewModel>
    {
        public CreateSignaturePage()
        {
            InitializeComponent();
        }

        private void SaveSignature_OnClicked(object sender, System.EventArgs e)
        {
            // The pad saves before the view model's save command runs.
            SignaturePad.Save();
            ViewModel.SaveSignatureClickCommand.Execute();
        }

        private void ClearSignature_OnClicked(object sender, System.EventArgs e)
        {
            SignaturePad.Clear();
            // The buttons stay hidden until the next stroke completes.
            ViewModel.ShowActionButtons = false;
        }

        private void SignaturePad_OnStrokeCompleted(object sender, System.EventArgs e)
        {
            ViewModel.ShowActionButtons = true;
        }
    }
}
