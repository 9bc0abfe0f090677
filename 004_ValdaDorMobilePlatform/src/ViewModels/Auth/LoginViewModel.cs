/*
 * Runs the login screen. When the view is created it checks for a rooted device, handles a logout
 * request, prefills the email and decides whether to offer biometric login. A login press first
 * fetches the single sign-on settings for the entered email and keeps them. It then either runs a
 * browser-based SSO flow, whose access token goes into the password field, or shows the password
 * field for a second press. Once validation passes it calls the auth repository's Login and
 * registers for push notifications for the platform. Finally it routes to password reset, app
 * update, site messages, the previous page or the main page. Biometric login checks the user on
 * the device and reuses the stored logged-in user.
 */
namespace ValdaDor.Mobile.Platform.ViewModels.Auth
{
    using Plugin.Fingerprint;
    using Plugin.Fingerprint.Abstractions;
    using ValdaDor.Mobile.Abstractions.PlatformServices;
    using ValdaDor.Mobile.Abstractions.Repository;
    using ValdaDor.Mobile.Platform.Abstractions.Validation;
    using Plugin.PushNotification;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using ValdaDor.Mobile.Platform.Base.ViewModel;
    using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
    using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
    using ValdaDor.Mobile.Platform.Models.Helpers;
    using ValdaDor.Mobile.Platform.Models.Validation;
    using ValdaDor.Mobile.Platform.Services;
    using ValdaDor.Mobile.Platform.Services.AppSettings;
    using ValdaDor.Mobile.Platform.Services.Localization;
    using ValdaDor.Mobile.Platform.Services.Logging;
    using ValdaDor.Mobile.Platform.Services.Navigation;
    using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
    using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login;
    using Xamarin.Essentials;

    /// <summary>
    /// View model for the login page. EmailAddress and Password are backed by a single
    /// LoginContext, which is validated and passed whole to the repository's Login call.
    /// </summary>
    public class LoginViewModel : ValdaDorViewModelBase
    {
        #region Private Properties

        private readonly IAuthRepository _authRepository;

        private readonly ICheckIfRooted _checkIfRooted;

        private readonly IDeviceInfoService _deviceInfoService;

        private readonly ISiteMessageRepository _messageRepository;

        private readonly IHomeRepository _homeRepository;

        private readonly IExpenseRepository _expenseRepository;

        private readonly IPushNotificationPermission _pushNotificationPermission;

        private readonly IPushNotificationRepository _pushNotificationRepository;

        /// <summary>
        /// Backing store for EmailAddress and Password, plus the app version and manufacturer set
        /// in setupDefaultContext. Both password and SSO logins send this one object to Login.
        /// </summary>
        private readonly LoginContext _context;

        /// <summary>
        /// Counts failed biometric attempts since viewSetup last set it to zero. The second failure
        /// (2 &gt; 1) turns biometrics off and deletes the stored credentials.
        /// </summary>
        private int _biometricRetries = 0;

        /// <summary>
        /// Null until the first login press fetches the settings for the entered email, then reused
        /// on later presses. This class flips UsePassword: true once the password step is shown,
        /// and false again whenever the email changes.
        /// </summary>
        private SsoSettings _ssoSettings;

        #endregion

        #region Public Properties

        public LoginViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IAuthRepository authRepository,
            ICheckIfRooted checkIfRooted,
            IDeviceInfoService deviceInfoService,
            ISiteMessageRepository messageRepository,
            IHomeRepository homeRepository,
            IExpenseRepository expenseRepository,
            IPushNotificationPermission pushNotificationPermission,
            IPushNotificationRepository pushNotificationRepository) : base(navigationService, pageDialogService)
        {
            EnabledAppLinkHandling = false;
            HasBackButton = false;
            HasNavigationBar = false;

            _authRepository = authRepository;
            _checkIfRooted = checkIfRooted;
            _deviceInfoService = deviceInfoService;
            _messageRepository = messageRepository;
            _homeRepository = homeRepository;
            _expenseRepository = expenseRepository;
            _pushNotificationPermission = pushNotificationPermission;
            _pushNotificationRepository = pushNotificationRepository;

            // Created before setupDefaultContext runs, because the subscription there reads
            // EmailAddress through _context.
            _context = new LoginContext();

            LoginClickCommand = new DelegateCommand(loginAction);
            ForgotPasswordClickCommand = new DelegateCommand(forgotPasswordAction);
            RegisterClickCommand = new DelegateCommand(registerAction);
            BiometricLoginClickCommand = new DelegateCommand(biometricLoginAction);

            // The password field stays hidden until the SSO settings show that a password is
            // needed.
            _showPassword = false;

            setupDefaultContext();
        }

        /// <summary>
        /// Runs the full screen setup each time the view is created, including the root check and
        /// the biometric decision.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            _context.AppVersion = AppInfo.VersionString;
            // Any platform other than iOS is reported as "Google".
            _context.Manufacturer = DeviceInfo.Platform == DevicePlatform.iOS ? "Apple" : "Google";

            // When the email is edited, the password field hides again and the next press
            // re-decides between SSO and password using the cached settings.
            EmailAddress.OnValueChangeEvent += OnEmailValueChangeEvent;
        }

        /// <summary>
        /// Hides the password field and clears UsePassword, so loginAction goes back through its
        /// SSO branch on the next press.
        /// </summary>
        private void OnEmailValueChangeEvent(IValidity obj)
        {
            ShowPassword = false;
            if (_ssoSettings != null)
                _ssoSettings.UsePassword = false;
        }

        private async Task viewSetup()
        {
            // Label built as environment name, colon, version; for example "QA" and "2.1.0" give
            // "QA: 2.1.0".
            AppVersion = AppSettingsManager.Settings["AppSettings:General:EnvironmentName"] + ": " + VersionTracking.CurrentVersion;
            // Resetting here gives each newly created view two biometric attempts.
            _biometricRetries = 0;
            SetPageTitle("");

            try
            {
                // Runs first; on a rooted device the alert is shown and the application is closed
                // before any login state is read.
                await checkIfRooted();

                ChangeContentStatus(LoadingStatus.Loading);

                // A logout request logs out, shows the logout message and returns early, skipping
                // email prefill, biometric setup and the version check.
                if (NavigationParameters.ContainsKey("Logout"))
                {
                    ChangeContentStatus(LoadingStatus.Loading);
                    await _authRepository.Logout(false);
                    ChangeContentStatus(LoadingStatus.ShowContent);

                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.GeneralAppName), LocalizationHelper.Localize(LocalizationKey.LogoutMessage), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return;
                }

                string emailAddress;
                // This prefill survives only when the stored-user lookup succeeds with no current
                // user; the branches below overwrite it otherwise.
                if (NavigationParameters.TryGetValue("EmailAddress", out emailAddress))
                {
                    EmailAddress.Value = emailAddress;
                }

                var currentLoggedInUser = await _authRepository.GetLoggedInUser();
                // With no stored user, biometrics are switched off and the email falls back to the
                // last user name the repository remembers.
                if (currentLoggedInUser.HasFailed)
                {
                    IsBiometricLoginAvailable = false;

                    EmailAddress.Value = await _authRepository.GetLastLoggedInUserName();
                }
                else
                {
                    if (currentLoggedInUser.CurrentLoggedInUser != null)
                        EmailAddress.Value = currentLoggedInUser.CurrentLoggedInUser.User.EmailAddress;

                    // Biometrics are offered only when a stored user was found and the device
                    // reports them available. ReLoginRequired forces typed credentials. If the
                    // device reports them unavailable, the flag keeps its previous value.
                    var availability = await CrossFingerprint.Current.GetAvailabilityAsync();
                    if (availability == FingerprintAvailability.Available)
                    {
                        if (NavigationParameters.ContainsKey("ReLoginRequired"))
                        {
                            IsBiometricLoginAvailable = false;
                        }
                        else
                        {
                            IsBiometricLoginAvailable = true;
                        }
                    }
                }

                if (NavigationParameters.ContainsKey("VersionUpdate"))
                {
                    // When an update is needed, checkAppVersion has already navigated to
                    // AppUpdatePage, so the method returns without showing content.
                    var canContinue = await checkAppVersion();
                    if (!canContinue) return;
                }

                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            catch (Exception ex)
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
                LogException(ex, "ViewSetup (OnNavigatedTo)");
            }
        }

        /// <summary>
        /// A null or empty title becomes "", any other value is used as given.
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

        /// <summary>
        /// Reads and writes go straight to _context. The setter raises the change through the newly
        /// assigned ValidatableObject.
        /// </summary>
        public ValidatableObject<string> EmailAddress
        {
            get => _context.EmailAddress;
            set
            {
                _context.EmailAddress = value;
                EmailAddress.RaisePropertyChanged(() => EmailAddress);
            }
        }

        public ValidatableObject<string> Password
        {
            get => _context.Password;
            set
            {
                _context.Password = value;
                Password.RaisePropertyChanged(() => Password);
            }
        }

        private bool _isBiometricLoginAvailable;
        /// <summary>
        /// Controls the biometric login option. viewSetup sets it, biometricLoginAction clears it
        /// during an attempt, and biometricLogin sets it from the result.
        /// </summary>
        public bool IsBiometricLoginAvailable
        {
            get => _isBiometricLoginAvailable;
            set => SetProperty(ref _isBiometricLoginAvailable, value);
        }

        private bool _showPassword;
        /// <summary>
        /// True only after the SSO settings lead to the password step; an email edit sets it back
        /// to false.
        /// </summary>
        public bool ShowPassword
        {
            get => _showPassword;
            set => SetProperty(ref _showPassword, value);
        }

        private string _appVersion;
        public string AppVersion
        {
            get => _appVersion;
            set => SetProperty(ref _appVersion, value);
        }

        public DelegateCommand LoginClickCommand { get; }
        public DelegateCommand ForgotPasswordClickCommand { get; }
        public DelegateCommand RegisterClickCommand { get; }
        public DelegateCommand BiometricLoginClickCommand { get; }

        #endregion

        #region Public Methods and Commands

        /// <summary>
        /// Two-phase login. The first press decides SSO or password from the settings for the
        /// email. A password user presses again after typing, and that press goes straight to
        /// validation and Login.
        /// </summary>
        private async void loginAction()
        {
            // Only the email is validated here, since the password may not be shown or needed yet.
            if (!_context.ValidateEmailAddressAction())
                return;

            ChangeContentStatus(LoadingStatus.Loading);

            // Settings are fetched once and kept. A failed call or empty data shows an error and
            // stops with content restored.
            if (_ssoSettings == null)
            {
                var ssoSettings = await _authRepository.GetSsoSettings(_context.EmailAddress.Value);
                if (ssoSettings.HasFailed || ssoSettings.Data == null)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.GeneralAppName), LocalizationHelper.Localize(LocalizationKey.SsoSettingsError), LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }

                _ssoSettings = ssoSettings.Data;
            }

            // When UsePassword is false the SSO-or-password decision is still pending. When it is
            // true the typed password goes on to full validation.
            if (!_ssoSettings.UsePassword)
            {
                if (_ssoSettings.UseSso)
                {
                    var useSso = true;
                    // ForceSso skips the prompt. Otherwise the user chooses, and answering No
                    // takes the same password path as UseSso being false.
                    if (!_ssoSettings.ForceSso)
                    {
                        useSso = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.GeneralAppName), LocalizationHelper.Localize(LocalizationKey.UseSsoToLogin), LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));
                    }

                    if (useSso)
                    {
                        // The sign-on URL is the configured Url string with the raw email
                        // appended; the callback URI brings the browser result back to the app.
                        var url = new Uri(_ssoSettings.Url + EmailAddress.Value);
                        var callbackUrl = new Uri("co.za.valdador://");
                        // Starts as the localized failure text and is extended below. For example,
                        // message "NOSSOSETUP" gives that text, then "No SSO setup for Company",
                        // then " (NOSSOSETUP)". An unknown code adds only " (CODE)".
                        var response = LocalizationHelper.Localize(LocalizationKey.SsoFailedToAuthenticate);

                        WebAuthenticatorResult authResult;
                        try
                        {
                            authResult = await WebAuthenticator.AuthenticateAsync(
                                new WebAuthenticatorOptions()
                                {
                                    Url = url,
                                    CallbackUrl = callbackUrl,
                                    PrefersEphemeralWebBrowserSession = false
                                });
                        }
                        catch (TaskCanceledException)
                        {
                            ChangeContentStatus(LoadingStatus.ShowContent);
                            return;
                        }
                        catch (Exception e)
                        {
                            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.GeneralAppName), response, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                            ChangeContentStatus(LoadingStatus.ShowContent);
                            LoggingManager.Current.SendError(e, new System.Collections.Generic.List<string>() { "Auth", "Sso" });
                            return;
                        }

                        if (authResult == null)
                            return;

                        // A missing status leaves status null, which also fails the "SUCCESS"
                        // comparison.
                        authResult.Properties.TryGetValue("status", out var status);
                        if (status != "SUCCESS")
                        {
                            authResult.Properties.TryGetValue("message", out var message);
                            if (!string.IsNullOrEmpty(message))
                            {
                                response += message switch
                                {
                                    "USERNOTFOUND" => "User not found",
                                    "NOACCOUNTONTRAVEL" => "No User associated on ValdaDor",
                                    "NOEMAIL" => "No Email address found",
                                    "SSOERROR" => "Error occured when attempting Authentication",
                                    "NOSSOSETUP" => "No SSO setup for Company",
                                    _ => "",
                                };
                                response += " (" + message + ")";
                            }

                            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.GeneralAppName), response, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                            ChangeContentStatus(LoadingStatus.ShowContent);
                            return;
                        }

                        // The access token is placed in Password so SSO logins share the same
                        // Validate and Login path as typed passwords.
                        _context.Password.Value = authResult.AccessToken;
                    }
                    else
                    {
                        // Clears the password, shows the field and marks UsePassword, so the next
                        // press skips the SSO branch and validates the typed password.
                        _context.Password.Value = "";
                        ShowPassword = true;
                        _ssoSettings.UsePassword = true;
                        ChangeContentStatus(LoadingStatus.ShowContent);
                        return;
                    }
                }
                else
                {
                    // Same password fallback as declining SSO: the next press validates and
                    // submits the typed password.
                    _context.Password.Value = "";
                    ShowPassword = true;
                    _ssoSettings.UsePassword = true;
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }
            }
            else
            {
                ChangeContentStatus(LoadingStatus.Loading);
            }

            // Full context validation, covering the password or token as well as the email.
            if (!_context.Validate())
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            ChangeContentStatus(LoadingStatus.Loading);

            var loginResult = await _authRepository.Login(_context);

            // A blocked account is handled first: the server's message is shown and login stops.
            if (loginResult.FailureType == Models.PlatformModels.Enums.FailureType.BlockedAccountException)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.GeneralAppName), loginResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // A failure with cached data does not stop here. It continues after showing the
            // repository's message below, while a failure without cached data ends the attempt.
            if (loginResult != null && loginResult.HasFailed && !loginResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), loginResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            if (loginResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.GeneralAppName), loginResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            //Register for Push Notifications and update current device
            var allowPush = true;
            // On Android the permission is checked and, if needed, requested. Registration with
            // the plugin and the repository happens only when it ends up granted.
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                var status = await _pushNotificationPermission.CheckStatusAsync();

                if (status != PermissionStatus.Granted)
                {
                    var requested = await _pushNotificationPermission.RequestAsync();
                    if (requested != PermissionStatus.Granted)
                    {
                        allowPush = false;
                    }
                }

                if (allowPush)
                {
                    CrossPushNotification.Current.RegisterForPushNotifications();
                    await _pushNotificationRepository.RegisterForPushNotifications();
                }
            }
            else if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                // On iOS the plugin registration runs first; the repository is told about the
                // device only if the permission status afterwards is Granted. Other platforms
                // register for nothing.
                CrossPushNotification.Current.RegisterForPushNotifications();

                //Once the user decides to/not accepts then call the device endpoint
                var status = await _pushNotificationPermission.CheckStatusAsync();
                if (status == PermissionStatus.Granted)
                {
                    await _pushNotificationRepository.RegisterForPushNotifications();
                }
            }

            LogAnalyticsEvent("Auth-Login-Request");

            // A reset is forced only for non-SSO logins. If Sso is null, null == false is false
            // and no redirect happens. The typed password is passed on as OldPassword.
            if (loginResult.CurrentLoggedInUser?.ForcePasswordReset == true && loginResult.CurrentLoggedInUser?.Sso?.IsSsoLogin == false)
            {
                NavigationParameters navigationParams = new NavigationParameters()
                {
                    { "OldPassword", Password.Value }
                };

                LoggingManager.Current.AddActionBreadcrumb("Reset Password");
                await NavigationHandler.SetPageAsRootWithNavigationPageAsync(NavigationService, "ResetPasswordPage", navigationParams);
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // Checked after the reset branch; when an update is needed, navigation to
            // AppUpdatePage has already happened.
            var canContinue = await checkAppVersion();
            if (!canContinue) return;

            // The result is discarded here; only the call is made before navigation.
            _ = await _expenseRepository.GetExpensePermissions();

            var siteMessageResult = await _messageRepository.GetSiteMessageList();

            // Site messages take priority over returning for a re-login and over the main page.
            if (siteMessageResult != null && siteMessageResult.Data != null && siteMessageResult.IsSuccess &&
                siteMessageResult.Data.Any())
            {
                LoggingManager.Current.AddActionBreadcrumb("Site Messages");
                await NavigationHandler.SetPageAsRootWithNavigationPageAsync(NavigationService, "SiteMessagePage", new NavigationParameters { { "MessageList", siteMessageResult.Data } });
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // For a re-login, the app goes back to the page that asked for it instead of resetting
            // the root. Content status is not restored on this path.
            if (NavigationParameters.ContainsKey("ReLoginRequired"))
            {
                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Re-login Required");
                await NavigationService.GoBackAsync();
                return;
            }

            LoggingManager.Current.AddActionBreadcrumb("App Menu - Home Navigation");
            await NavigationHandler.SetPageAsRootAsync(NavigationService, "AppMainPage");

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// Carries the current email to the forgot-password page so the user does not retype it.
        /// </summary>
        private async void forgotPasswordAction()
        {
            NavigationParameters navigationParams = new NavigationParameters()
            {
                { "EmailAddress", EmailAddress.Value }
            };

            LoggingManager.Current.AddActionBreadcrumb("Forgot Password");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "ForgotPasswordPage", navigationParams);
        }

        private async void registerAction()
        {
            LoggingManager.Current.AddActionBreadcrumb("Register");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "RegisterPage");
        }

        /// <summary>
        /// Hides the biometric option during the attempt; biometricLogin decides whether it
        /// reappears. On success the stored user is reloaded, remote config is initialised and the
        /// dashboard fetched before going to the main page.
        /// </summary>
        private async void biometricLoginAction()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            IsBiometricLoginAvailable = false;

            var didLogin = await biometricLogin();

            if (didLogin)
            {
                var currentLoggedInUser = await _authRepository.GetLoggedInUser();
                // A successful biometric check still needs a stored user; if the lookup fails, the
                // repository's message is shown and the user stays on the login screen.
                if (currentLoggedInUser.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), currentLoggedInUser.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }

                await RemoteConfigManager.Current.Initialise(currentLoggedInUser.CurrentLoggedInUser);

                NavigationParameters np = new NavigationParameters();

                await _homeRepository.GetDashboard();

                np.Add("FirstTimeLoad", true);

                LoggingManager.Current.AddActionBreadcrumb("App Menu - Home Navigation");
                await NavigationHandler.SetPageAsRootAsync(NavigationService, "AppMainPage");
            }

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        #endregion

        #region Private Methods and Commands

        private async Task checkIfRooted()
        {
            try
            {
                if (_checkIfRooted.IsRooted())
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.GeneralAppName), LocalizationHelper.Localize(LocalizationKey.DeviceRootedError), LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    _deviceInfoService.CloseApplication();
                }
            }
            catch (Exception ex)
            {
                LogException(ex, "Check if rooted");
            }
        }

        /// <summary>
        /// Returns false without prompting when biometrics are unavailable. Face authentication
        /// gets the face titles; every other type gets the fingerprint ones.
        /// </summary>
        private async Task<bool> biometricLogin()
        {
            var availability = await CrossFingerprint.Current.GetAvailabilityAsync();
            if (availability == FingerprintAvailability.Available)
            {
                var authType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                string title;
                string message;
                if (authType == AuthenticationType.Face)
                {
                    title = LocalizationHelper.Localize(LocalizationKey.BiometricFaceIdTitle);
                    message = LocalizationHelper.Localize(LocalizationKey.BiometricFaceIdMessage);
                }
                else
                {
                    title = LocalizationHelper.Localize(LocalizationKey.BiometricFingerprintTitle);
                    message = LocalizationHelper.Localize(LocalizationKey.BiometricFingerprintMessage);
                }

                var result = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration(title, message));

                if (result.Status == FingerprintAuthenticationResultStatus.Succeeded)
                    if (result != null && result.Authenticated &&
                        result.Status == FingerprintAuthenticationResultStatus.Succeeded)
                        return true;

                // First failure: count goes 0 to 1 and the option is re-enabled. Second failure: 1
                // to 2, and since 2 > 1 the option is disabled, an error shown and stored
                // credentials deleted.
                _biometricRetries++;

                if (_biometricRetries > 1)
                {
                    IsBiometricLoginAvailable = false;
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.BiometricLoginFailed), LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    await _authRepository.DeleteUserCredentials();
                    return false;
                }

                IsBiometricLoginAvailable = true;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns true to continue, false after navigating to AppUpdatePage. A failed version
        /// fetch lets the caller continue.
        /// </summary>
        private async Task<bool> checkAppVersion()
        {
            var response = await _authRepository.GetAppVersion();

            if (response.HasFailed)
                return true;

            // Null data or a platform other than iOS or Android gives false. Otherwise both the
            // minimum and the current version for the platform must pass ValidateAppVersion.
            var canContinue = response.Data != null && Xamarin.Forms.Device.RuntimePlatform switch
            {
                "iOS" => AppVersionHelper.ValidateAppVersion(response.Data.MinimumIos) && AppVersionHelper.ValidateAppVersion(response.Data.CurrentIos),
                "Android" => AppVersionHelper.ValidateAppVersion(response.Data.MinimumAndroid) && AppVersionHelper.ValidateAppVersion(response.Data.CurrentAndroid),
                _ => false,
            };

            if (!canContinue)
            {
                // The fetched details are passed to the update page, and false tells both callers
                // to stop their flow.
                await NavigationHandler.SetPageAsRootAsync(NavigationService, "AppUpdatePage", new NavigationParameters { { "AppVersionDetails", response.Data } });
                return false;
            }

            return true;
        }

        #endregion
    }
}
