using Prism.Navigation;
using Syncfusion.SfMaskedEdit.XForms;
using ValdaDor.Mobile.Abstractions;
using ValdaDor.Mobile.Models.DataModels.Search;
using ValdaDor.Mobile.Models.Validation;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using ValdaDor.Mobile.Services.Profile;
using ValdaDor.Mobile.Services.Service;
using ValdaDor.Mobile.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailsPage : ValdaDorPageBase<ContactDetailsViewModel>
    {
    }
}
