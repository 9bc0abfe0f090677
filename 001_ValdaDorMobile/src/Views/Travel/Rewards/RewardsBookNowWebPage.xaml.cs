/*
 * Hosts the rewards booking web view, passes each notification the page raises to the view model's
 * command, and maps the back, forward and refresh buttons onto the web view's own navigation.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Rewards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Rewards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardsBookNowWebPage : ValdaDorPageBase<RewardsBookNowWebViewModel>
    {
        public RewardsBookNowWebPage()
        {
            InitializeComponent();

        }

        public override void OnCreate()
        {
            base.OnCreate();


            // The null-conditional drops any notification that arrives while ViewModel is null
            // instead of throwing.
            BookWeb.RegisterAction(data => ViewModel?.HandleWebNotificationCommand.Execute(data));
        }

        void GoBack_OnClicked(object sender, System.EventArgs e)
        {
            // Checking CanGoBack first makes a click with no history do nothing.
            if (BookWeb.CanGoBack) BookWeb.GoBack();
        }

        void GoForward_OnClicked(object sender, System.EventArgs e)
        {
            if (BookWeb.CanGoForward) BookWeb.GoForward();
        }

        void Refresh_OnClicked(object sender, System.EventArgs e)
        {
            BookWeb.Reload();
        }
    }
}
