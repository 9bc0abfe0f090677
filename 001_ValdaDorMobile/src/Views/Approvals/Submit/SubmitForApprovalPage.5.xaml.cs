/*
 * Code-behind for a compiled XAML page, typed to SubmitForApprovalViewModel through the generic
 * page base, that only builds its declared controls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Submit;

namespace ValdaDor.Mobile.Views.Approvals.Submit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitForApprovalPage : ValdaDorPageBase<SubmitForApprovalViewModel>
    {
        public SubmitForApprovalPage()
        {
            // Creates the controls declared in the page's XAML; without this call the page has
            // none of them.
            InitializeComponent();
        }
    }
}
