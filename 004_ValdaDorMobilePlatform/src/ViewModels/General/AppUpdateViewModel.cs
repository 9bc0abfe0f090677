/*
 * Backs the app-update prompt. When the view is created, it reads an AppVersion passed under the
 * "AppVersionDetails" navigation parameter. It takes the minimum version for the running platform
 * and sets ForceUpdate to the inverse of AppVersionHelper.ValidateAppVersion for that value. It
 * then rebuilds NavigationParameters without that key. The "not now" command makes AppMainPage the
 * navigation root, and the "update" command opens a store address read from app settings for iOS,
 * Android or any other platform.
 */
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Version;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.General
{
    /// <summary>
    /// AppUpdateViewModel
    /// </summary>
    public class AppUpdateViewModel : ValdaDorPermissionViewModelBase
    {
        /// <summary>
        /// Force upgrade active
        /// </summary>
        private bool _forceUpdate;

        /// <summary>
        /// ViewModel constructor
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="pageDialogService"></param>
        public AppUpdateViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService, pageDialogService)
        {
            //Settings
            this.EnabledAppLinkHandling = false;
            // These flags are set in the constructor, so they are already in place before
            // OnViewCreated runs viewSetup.
            this.HasBackButton = false;
            this.HasNavigationBar = false;

            //Commands
            this.NotNowClickCommand = new DelegateCommand(this.notNowAction);
            // The commands are built once and exposed through get-only properties, so any binding
            // always sees the same instances.
            this.UpdateAppClickCommand = new DelegateCommand(this.updateAppAction);
        }
        
        /// <summary>
        /// OnViewCreated method
        /// </summary>
        /// <returns></returns>
        protected override async Task OnViewCreated()
        {
            //Perform Page Setup
            await this.viewSetup();
        }
        
        /// <summary>
        /// Page Setup
        /// </summary>
        /// <returns></returns>
        private Task viewSetup()
        {
            //Check if parameters exist
            if (NavigationParameters.ContainsKey("AppVersionDetails"))
            {
                //Get remote version
                if(NavigationParameters["AppVersionDetails"] is AppVersion appVersionDetails)
                {
                    //Check app version
                    switch (Device.RuntimePlatform)
                    {
                        // ForceUpdate changes only when the "AppVersionDetails" parameter is
                        // present and holds an AppVersion. Otherwise it keeps its default of
                        // false. On iOS, a false result from ValidateAppVersion for MinimumIos
                        // makes ForceUpdate true.
                        case Device.iOS:
                            ForceUpdate = !AppVersionHelper.ValidateAppVersion(appVersionDetails.MinimumIos);
                            break;

                        // Android uses MinimumAndroid in the same way, so the two platforms can
                        // require different minimum versions.
                        case Device.Android:
                            ForceUpdate = !AppVersionHelper.ValidateAppVersion(appVersionDetails.MinimumAndroid);
                            break;

                        // Any platform other than iOS or Android has no minimum to check, so the
                        // update is always forced there.
                        default:
                            ForceUpdate = true;
                            break;
                    }
                }
            }

            //remove app version nav parameter
            var newNavParameters = new NavigationParameters();
            // The parameters are copied into a new collection without the version key, and the new
            // collection then replaces NavigationParameters. This runs even when the key was
            // absent, in which case every parameter is carried over unchanged.
            foreach (var navParameter in NavigationParameters)
            {
                // Once the key is removed, a later call to viewSetup on the same instance finds no
                // version details and leaves ForceUpdate as it is.
                if (navParameter.Key != "AppVersionDetails")
                    newNavParameters.Add(navParameter.Key, navParameter.Value);
            }

            //Override nav parameters
            NavigationParameters = newNavParameters;

            //Completed
            return Task.FromResult(0);
        }

        /// <summary>
        /// Set page title
        /// </summary>
        /// <param name="pageTitle"></param>
        public override void SetPageTitle(string pageTitle = "")
        {
            //Check if title is empty. Clear the title
            if (string.IsNullOrEmpty(pageTitle))
            {
                // Null and empty input both give an empty PageTitle, so this page never shows a
                // title unless one is passed in.
                this.PageTitle = "";
                return;
            }

            //Set page title
            this.PageTitle = pageTitle;
        }

        /// <summary>
        /// Force Update
        /// </summary>
        public bool ForceUpdate
        {
            get => this._forceUpdate;
            // Writes go through SetProperty so that bound views are told when ForceUpdate changes.
            set => this.SetProperty(ref this._forceUpdate, value);
        }

        /// <summary>
        /// NotNow click command
        /// </summary>
        public DelegateCommand NotNowClickCommand { get; }

        /// <summary>
        /// Not Now click action
        /// </summary>
        private async void notNowAction()
        {
            //Add Breadcrumb
            LoggingManager.Current.AddActionBreadcrumb("App Menu - Home Navigation");

            //Set root page
            await NavigationHandler.SetPageAsRootAsync(NavigationService, "AppMainPage");
        }

        /// <summary>
        /// UpdateApp click command
        /// </summary>
        public DelegateCommand UpdateAppClickCommand { get; }

        /// <summary>
        /// UpdateApp click action
        /// </summary>
        private async void updateAppAction()
        {
            // Each branch reads a store address from AppSettingsManager.Settings and builds a
            // System.Uri from it. The System.Uri constructor throws if the value is not an
            // absolute URI, and Launcher.OpenAsync then passes the address to the device.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    await Launcher.OpenAsync(new System.Uri(AppSettingsManager.Settings["AppSettings:AppStores:AppStore"]));
                    break;

                case Device.Android:
                    await Launcher.OpenAsync(new System.Uri(AppSettingsManager.Settings["AppSettings:AppStores:PlayStore"]));
                    break;

                default:
                    await Launcher.OpenAsync(new System.Uri(AppSettingsManager.Settings["AppSettings:AppStores:Default"]));
                    break;
            }
        }
    }
}
