using Syncfusion.Data;
using Syncfusion.SfCalendar.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Infrastructures.Interfaces.ViewModels.Profile.CreditCard;
using ValdaDor.Mobile.Platform.Infrastructures.Navigations;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using ValdaDor.Mobile.Platform.Models.DataModels.Languages;
using ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.CreditCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardListPage : ValdaDorPageBase<CreditCardListViewModel>
    {
    }
}
