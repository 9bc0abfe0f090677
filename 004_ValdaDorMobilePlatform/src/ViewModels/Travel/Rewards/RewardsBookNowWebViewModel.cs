/*
 * Shows a web page that opens a rewards booking session for the logged-in user. When the view is
 * created, it clears the web cache and fetches the user. If that fetch fails it goes back, and an
 * unauthorized user is redirected; otherwise it builds WebUrl from the user and company ids. The
 * web view on the page reports its events through the three commands. mailto and tel navigations
 * are cancelled and handed to the device mail app or phone dialer. The loading state ends when the
 * booking page or the error page arrives, and a SessionExpired notification from the page takes
 * the user back.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Web.Interfaces;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Rewards
{
    public class RewardsBookNowWebViewModel : ValdaDorPermissionViewModelBase
    {
        private readonly IAuthRepository _authRepository;
        private readonly IFileManager _fileManager;
        private string _webUrl;

        public RewardsBookNowWebViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IAuthRepository authRepository,
            IFileManager fileManager
        ) : base(navigationService, pageDialogService)
        {
            _authRepository = authRepository;
            _fileManager = fileManager;

            _webUrl = "";

            // These commands are the only way web view events reach this view model; each one
            // wraps one of the private handlers below.
            WebNavigatingCommand = new DelegateCommand<WebNavigatingEventArgs>(webNavigatingAction);
            WebNavigatedCommand = new DelegateCommand<WebNavigatedEventArgs>(webNavigatedAction);
            HandleWebNotificationCommand = new DelegateCommand<IWebNotifyAction>(handleWebNotificationAction);
        }

        #region View Lifecycle

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private async Task viewSetup()
        {
            // The loading state stays on until webNavigatedAction sees the booking page or the
            // error page, or until a failed user fetch navigates away.
            ChangeContentStatus(LoadingStatus.Loading);
            
            // The cache is cleared before WebUrl is set, so this runs before the page starts
            // loading.
            _fileManager.DeleteWebCache();
            
            var loginResult = await _authRepository.GetLoggedInUser();
            // A failed user fetch shows an alert and goes back, and WebUrl stays empty.
            if (loginResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert),
                    LocalizationHelper.Localize(LocalizationKey.MessageTextRewardBookTrip),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Failed To Fetch Logged-in User");
                await NavigationService.GoBackAsync();
                return;
            }

            // UnauthorizedUserNavigation does its own navigation when needed; a true result means
            // setup must stop here.
            if (await UnauthorizedUserNavigation(loginResult)) return;

            // The path is appended straight after the WebServer setting, so that setting is
            // expected to end with a slash. The user Guid and the company Uid go in as query
            // values, and setting WebUrl starts the web view load.
            WebUrl =
                $"{AppSettingsManager.Settings["AppSettings:Services:WebServer"]}travel/RewardsSSO.aspx?UserGuid={loginResult.CurrentLoggedInUser.User.UserGuid}&CompanyGuid={loginResult.CurrentLoggedInUser.Company.Uid}";
            SetPageTitle("Book Now");
        }
        #endregion
        
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else
                PageTitle = pageTitle;
        }

        #region Properties

        public string WebUrl
        {
            get { return _webUrl; }
            set { SetProperty(ref _webUrl, value); }
        }
        #endregion

        #region Commands

        public DelegateCommand<WebNavigatingEventArgs> WebNavigatingCommand { get; }
        public DelegateCommand<WebNavigatedEventArgs> WebNavigatedCommand { get; }
        public DelegateCommand<IWebNotifyAction> HandleWebNotificationCommand { get; }
        #endregion

        #region Actions
        /// <summary>
        /// This handler is async void, so it returns to the web view at its first await. For that
        /// reason Cancel is set before any await in both branches; setting it later would have no
        /// effect on the navigation.
        /// </summary>
        private async void webNavigatingAction(WebNavigatingEventArgs navEventArgs)
        {
            if (navEventArgs == null || string.IsNullOrEmpty(navEventArgs.Url))
                return;

            var url = navEventArgs.Url;
            
            // The mailto navigation is cancelled whether or not the mail app opens; if it cannot
            // open, the user only sees an error alert.
            if (url.StartsWith("mailto:"))
            {
                navEventArgs.Cancel = true;

                var didOpen = await Launcher.TryOpenAsync(new Uri(url));
                if (!didOpen)
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                        LocalizationHelper.Localize(LocalizationKey.UnableToOpenEmail),
                        LocalizationHelper.Localize(
                            LocalizationKey.System_Ok));
            }

            if (url.StartsWith("tel:"))
            {
                navEventArgs.Cancel = true;

                // If phone permission is refused, the method returns quietly and the tel
                // navigation stays cancelled.
                var phonePermission = await this.CheckDevicePermission(new Permissions.Phone(), LocalizationKey.PhonePermissionRequired);
                if (!phonePermission)
                    return;

                try
                {
                    // Removing the first four characters strips "tel:", so "tel:0123456789"
                    // becomes "0123456789".
                    var number = url.Remove(0, 4);
                    PhoneDialer.Open(number);
                }
                catch(Exception)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                        LocalizationHelper.Localize(LocalizationKey.UnableToOpenPhone),
                        LocalizationHelper.Localize(LocalizationKey.System_Ok));
                }
            }
        }

        private void webNavigatedAction(WebNavigatedEventArgs navEventArgs)
        {
            // The null-conditional comparison is false when the arguments are null, so a null
            // event leaves the status unchanged; URLs matching neither path also leave it
            // unchanged.
            if(navEventArgs?.Url.Contains("/travel/Booking.aspx") == true)
                ChangeContentStatus(LoadingStatus.ShowContent);
            
            if(navEventArgs?.Url.Contains("error/error.htm") == true)
                ChangeContentStatus(LoadingStatus.NoContent);
        }

        private void handleWebNotificationAction(IWebNotifyAction action)
        {
            // The handler is marshalled to the main thread so the back navigation runs on the UI
            // thread. Only "SessionExpired" is handled; a null action or any other value does
            // nothing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                switch (action?.Action)
                {
                    case "SessionExpired":
                    {
                        LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Session Expired");
                        await NavigationService.GoBackAsync();
                    }
                        break;
                }
            });
        }
        #endregion
    }
}
