/*
 * Code-behind for a XAML page whose base class is parameterized with SuperApprovalTabViewModel;
 * construction only loads the markup.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Tabs;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Approvals.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuperApprovalTabPage : ValdaDorPageBase<SuperApprovalTabViewModel>
    {
        public SuperApprovalTabPage()
        {
            // Builds the page from its compiled XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
