using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationRules;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Submit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Approvals.Submit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitForApprovalPage : ValdaDorPageBase<SubmitForApprovalViewModel>
    {
    }
}
