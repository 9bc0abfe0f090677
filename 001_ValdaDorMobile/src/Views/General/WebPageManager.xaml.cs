/*
 * Code-behind for a page hosting a web view that turns the web view's navigation events into
 * loading-status changes on its view model: Started when a navigation begins, Completed when it
 * ends.
 */
using Prism.Navigation;
using Prism.Unity;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.ViewModels.General;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPageManager : ValdaDorPageBase<WebViewManagerViewModel>
    {
        public WebPageManager()
        {
            InitializeComponent();
        }

        void WebView_OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Skips the call while already Started, so several Navigating events before one
            // Navigated report the start once.
            if (ViewModel.CurrentStatus == LoadingStatus.Started) return;
            ViewModel.ChangeContentStatus(LoadingStatus.Started);
        }

        private void WebView_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Ignores the navigation result, so a failed load also ends as Completed.
            ViewModel.ChangeContentStatus(LoadingStatus.Completed);
        }
    }
}
