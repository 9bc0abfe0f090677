using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    /// <summary>
    /// Site Message page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SiteMessagePage : ValdaDorPageBase<SiteMessageViewModel>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SiteMessagePage() => InitializeComponent();
    }
}
