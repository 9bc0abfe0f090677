using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.OutOfOffice;

namespace ValdaDor.Mobile.Views.OutOfOffice
{
    public partial class OutOfOfficePage : ValdaDorPageBase<OutOfOfficeViewModel>
    {
    }
}
