using Prism.Navigation;
using Prism.Unity;
using Syncfusion.XForms.Buttons;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailsPage : ValdaDorPageBase<ContactDetailsViewModel>
    {
    }
}
