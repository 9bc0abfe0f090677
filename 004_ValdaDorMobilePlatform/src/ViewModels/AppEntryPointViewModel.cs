/*
 * Decides which screen the app opens on, using the logged-in user cached on the device. Once the
 * view is created, viewSetup reads that user. With no user, or with a forced password reset, it
 * goes to login. While the access token is still valid it asks for a biometric check, refreshes
 * the session and checks the app version. Only then does it load the user's remote config, expense
 * permissions and site messages, and open the site message page or the main page. When the token
 * has expired or the biometric check fails, the user goes back to login, and SSO users get their
 * email address pre-filled.
 */
using Prism.Navigation;
using Prism.Services;
using System.Linq;
using Prism.Commands;
using System.Threading.Tasks;
using System;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using ValdaDor.Mobile.Platform.Services.Logging;
using Plugin.Fingerprint;
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using Plugin.Fingerprint.Abstractions;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Version;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.SiteMessages;

namespace ValdaDor.Mobile.Platform.ViewModels
{
    public class AppEntryPointViewModel : ValdaDorPermissionViewModelBase
    {
        private readonly ICacheManager _cacheManager;
        private readonly IAuthRepository _authRepository;
        private readonly IExpenseRepository _expenseRepository;
        private readonly ISiteMessageRepository _messageRepository;
        private string _versionNumberText;

        public AppEntryPointViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            ICacheManager cacheManager,
            IAuthRepository authRepository,
            IExpenseRepository expenseRepository,
            ISiteMessageRepository messageRepository
            ) : base(navigationService, pageDialogService)
        {
            // The entry screen has no back button and no navigation bar, and app link handling
            // stays off while it works out where to go.
            EnabledAppLinkHandling = false;
            HasBackButton = false;
            HasNavigationBar = false;
            _versionNumberText = "";
            _cacheManager = cacheManager;
            _authRepository = authRepository;
            _expenseRepository = expenseRepository;
            _messageRepository = messageRepository;
        }

        #region View Lifecycle

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private async Task viewSetup()
        {
            LoggingManager.Current.AddActionBreadcrumb("App Entry");
            
            setCultureToUsEnglish();
            // Joins the environment name setting with the installed app version, so an environment
            // named Test with version 2.3.1 shows "Test: 2.3.1".
            VersionNumberText = AppSettingsManager.Settings["AppSettings:General:EnvironmentName"] + ": " + Xamarin.Essentials.VersionTracking.CurrentVersion;

            // Remote config gets its default setup before any user is known; the setup for a
            // specific user happens further down, and only on the path to the main page.
            await RemoteConfigManager.Current.DefaultInitialise();

            var navParameters = new NavigationParameters();
            // The cached user is the only session state read here; a null result means nobody is
            // logged in, so the app goes straight to login.
            var cachedUser = await _cacheManager.GetStoredObject<CurrentLoggedInUser>(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser);            
            if (cachedUser == null)
            {
                LoggingManager.Current.AddActionBreadcrumb("Login");
                await NavigationHandler.NavigateToLogin(NavigationService);
                return;
            }

            // A pending forced password reset always sends the user to login, even when the token
            // has not expired.
            if (cachedUser.ForcePasswordReset)
            {
                LoggingManager.Current.AddActionBreadcrumb("Login - Force Password Reset");
                await NavigationHandler.NavigateToLogin(NavigationService);
                return;
            }

            // The token counts as valid up to and including its expiry moment. If it has expired,
            // or the biometric check below returns false, control falls through to the SSO and
            // login branches at the end.
            if (cachedUser.AccessToken.ExpiryDate >= DateTimeOffset.Now)
            {
                // Also returns true on devices that cannot do biometrics at all, so those users
                // carry on without a prompt.
                var loggedIn = await biometricLoginAction();
                if (loggedIn)
                {
                    // When Sso.ForceExpiry is set, the session refresh and the version check are
                    // skipped and the cached user is used as it is.
                    if (!cachedUser.Sso.ForceExpiry)
                    {
                        var response = await _authRepository.RefreshSession();
                        // An offline failure is tolerated so the app can still open with the
                        // cached session; any other failure logs the user out and returns to
                        // login.
                        if (response.HasFailed && response.FailureType != FailureType.Offline)
                        {
                            LoggingManager.Current.AddActionBreadcrumb("Login");
                            await _authRepository.Logout();
                            await NavigationHandler.NavigateToLogin(NavigationService);
                            return;
                        }

                        // The version check runs only when the refresh result is not an offline
                        // failure, so an offline launch is never blocked on version.
                        if (response.FailureType != FailureType.Offline)
                        {
                            // Both the minimum and the current version for the running platform
                            // must pass ValidateAppVersion. Any platform other than "iOS" or
                            // "Android" gets false and is sent to the update page.
                            var canContinue = Device.RuntimePlatform switch
                            {
                                "iOS" => AppVersionHelper.ValidateAppVersion(response.Data.MinimumIos)
                                        && AppVersionHelper.ValidateAppVersion(response.Data.CurrentIos),
                                "Android" => AppVersionHelper.ValidateAppVersion(response.Data.MinimumAndroid)
                                            && AppVersionHelper.ValidateAppVersion(response.Data.CurrentAndroid),
                                _ => false
                            };

                            if (!canContinue)
                            {
                                LoggingManager.Current.AddActionBreadcrumb("Requires App Update");

                                // The server's version details go to the update page under the
                                // "AppVersionDetails" key.
                                var navigationParams = new NavigationParameters
                                {
                                    { "AppVersionDetails", response.Data }
                                };
                                await NavigationHandler.SetPageAsRootAsync(NavigationService, "AppUpdatePage", navigationParams);
                                return;
                            }
                        }
                    }

                    // Logging gets the user, and remote config is set up per user, only once the
                    // session has passed every check above.
                    LoggingManager.Current.SetUser(cachedUser);

                    await RemoteConfigManager.Current.Initialise(cachedUser);
                    await _expenseRepository.GetExpensePermissions();

                    var siteMessageResult = await _messageRepository.GetSiteMessageList();

                    // FirstTimeLoad is passed to whichever page becomes the root, whether that is
                    // the site message page or the main page.
                    navParameters.Add("FirstTimeLoad", true);
                    // The message page is shown only when the call succeeded and returned at least
                    // one message. A null result, null data, a failure or an empty list all go to
                    // the main page instead.
                    if (siteMessageResult != null && siteMessageResult.Data != null && siteMessageResult.IsSuccess && siteMessageResult.Data.Any())
                    {
                        LoggingManager.Current.AddActionBreadcrumb("Site Messages");
                        navParameters.Add("MessageList", siteMessageResult.Data);
                        await NavigationHandler.SetPageAsRootWithNavigationPageAsync(NavigationService, "SiteMessagePage", navParameters);
                        ChangeContentStatus();
                        return;
                    }

                    LoggingManager.Current.AddActionBreadcrumb("App Menu - Home Navigation");
                    await NavigationHandler.SetPageAsRootAsync(NavigationService, "AppMainPage", navParameters);
                    return;
                }
            }

            // Reached when the token has expired or the biometric check failed. SSO users get the
            // login page, wrapped in a navigation page, with their cached email address passed in.
            if (cachedUser.Sso.IsSsoLogin)
            {
                LoggingManager.Current.AddActionBreadcrumb("Login");
                navParameters.Add("EmailAddress", cachedUser.User.EmailAddress);
                await NavigationHandler.SetPageAsRootWithNavigationPageAsync(NavigationService, "LoginPage", navParameters);
                return;
            }

            LoggingManager.Current.AddActionBreadcrumb("Login");
            await NavigationHandler.NavigateToLogin(NavigationService);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Bound label text; SetProperty raises a change notification only when the value actually
        /// changes.
        /// </summary>
        public string VersionNumberText
        {
            get { return _versionNumberText; }
            set { SetProperty(ref _versionNumberText, value); }
        }
        #endregion

        /// <summary>
        /// A null or empty title becomes an empty string, so this screen shows no title unless one
        /// is given.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else
                PageTitle = pageTitle;
        }

        #region Actions

        /// <summary>
        /// Returns true when the user passes a face or fingerprint prompt, or when the device
        /// reports no sensor, no API, no implementation or no enrolled fingerprint. Any other
        /// availability status that is not Available returns false without showing a prompt.
        /// </summary>
        private async Task<bool> biometricLoginAction()
        {
            var availability = await CrossFingerprint.Current.GetAvailabilityAsync(false);
            if (availability == FingerprintAvailability.Available)
            {
                var authType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

                string title;
                string message;

                // Face authentication gets the Face ID wording; every other authentication type
                // gets the Touch ID wording.
                if (authType == AuthenticationType.Face)
                {
                    title = LocalizationHelper.Localize(LocalizationKey.MessageHeaderUnlockYourAccount);
                    message = LocalizationHelper.Localize(LocalizationKey.MessageTextUnlockYourAccountFaceID);
                }
                else
                {
                    title = LocalizationHelper.Localize(LocalizationKey.MessageHeaderAuthenticationRequired);
                    message = LocalizationHelper.Localize(LocalizationKey.MessageTextAuthenticationRequiredTouchID);
                }

                var result = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration(title, message));
                
                // Only a result whose status is Succeeded and whose Authenticated flag is set
                // returns true; a cancel, a failure or a fallback returns false.
                if (result.Status == FingerprintAuthenticationResultStatus.Succeeded)
                    if (result != null && result.Authenticated && result.Status == FingerprintAuthenticationResultStatus.Succeeded)
                        return true;
                
                return false;
            }

            // Devices without biometric capability are let through, so the check only blocks users
            // who have biometrics and fail or cancel the prompt.
            return availability == FingerprintAvailability.NoSensor
                || availability == FingerprintAvailability.NoApi
                || availability == FingerprintAvailability.NoImplementation
                || availability == FingerprintAvailability.NoFingerprint;
        }
        #endregion
        
        private void setCultureToUsEnglish()
        {
        }
    }
}
