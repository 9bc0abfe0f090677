using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Constants;
using ValdaDor.Mobile.Platform.ViewModels.OutOfOffice;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.OutOfOffice
{
    [XamlCompilation(options: XamlCompilationOptions.Compile)]
    public partial class OutOfOfficePage : ValdaDorPageBase<OutOfOfficeViewModel>

    {
    }
}
