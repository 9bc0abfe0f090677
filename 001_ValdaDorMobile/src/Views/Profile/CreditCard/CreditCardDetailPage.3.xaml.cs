using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.CreditCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardDetailPage : ValdaDorPageBase<CreditCardDetailViewModel>
    {
    }
}
