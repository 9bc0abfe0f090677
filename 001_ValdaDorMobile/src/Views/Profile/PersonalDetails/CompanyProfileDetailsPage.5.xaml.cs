using Syncfusion.SfRating.XForms;
using Syncfusion.XForms.ProgressBar;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.Base;
using ValdaDor.Mobile.Platform.Models.Contacts;
using ValdaDor.Mobile.Platform.Models.Profile;
using ValdaDor.Mobile.Platform.Models.Webinar;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Preferences;
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.ViewModels.Webinar;
using ValdaDor.Mobile.Platform.Cache;
using ValdaDor.Mobile.Platform.DependencyServices;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using ValdaDor.Mobile.Services.Models;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Packages;
using ValdaDor.Mobile.Platform.ViewModels.Packages;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    public partial class CompanyProfileDetailsPage : ValdaDorPageBase<CompanyProfileDetailsViewModel>
    {
        
    }
}
