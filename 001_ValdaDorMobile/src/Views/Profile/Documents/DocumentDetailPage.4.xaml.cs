using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentDetailPage : ValdaDorPageBase<DocumentDetailViewModel>
    {
    }
}
