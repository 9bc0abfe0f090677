/*
 * Code-behind for a Xamarin.Forms page with XAML compiled at build time, typed through its generic
 * base to SubmitForApprovalViewModel.
 */
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Approvals.Submit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitForApprovalPage : Platform.Base.View.ValdaDorPageBase<Platform.ViewModels.Approvals.Submit.SubmitForApprovalViewModel>
    {
        public SubmitForApprovalPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }

    }
}
