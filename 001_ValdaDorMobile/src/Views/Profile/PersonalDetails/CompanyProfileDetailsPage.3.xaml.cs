using Lottie.Forms;
using Prism.Common;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompanyProfileDetailsPage : ValdaDorPageBase<CompanyProfileDetailsViewModel>
    {
        #region Contructor
        /// <summary>
        /// Code-behind holds no logic; the page's data and behaviour come from
        /// CompanyProfileDetailsViewModel through the ValdaDorPageBase type argument.
        /// </summary>
        public CompanyProfileDetailsPage()
        {
            // Must run first in the constructor, because the XAML-declared controls stay null
            // until it runs.
            InitializeComponent();
        }
        #endregion
    }
}
