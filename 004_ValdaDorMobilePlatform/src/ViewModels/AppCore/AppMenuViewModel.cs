/*
 * Builds and maintains the app's side menu: the list of menu entries, the signed-in user's name
 * and email, an environment and version label, and a behaviour score icon. Remote feature toggles
 * decide which menu entries appear. Each toggle key has a handler that goes through
 * handleNavigationItem, which adds or removes the entry for one menu type. Those handlers run once
 * during the first activation in viewSetup, and again whenever the remote configuration reports a
 * new value for their key, through subscriptions made in the constructor and removed in Destroy.
 * Tapping an entry either navigates to its URL or, for the logout entry, asks for confirmation,
 * may open a single sign-on logout page, calls the repository logout and returns to the login
 * page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Misc;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.AppCore
{
    /// <summary>
    /// Bound state lives partly in a NavigationMenuContext and partly in local fields. Every menu
    /// change goes through the NavigationMenuItems property.
    /// </summary>
    public class AppMenuViewModel : ValdaDorViewModelBase
    {
        private readonly IExpenseRepository _expenseRepository;
        private readonly IAuthRepository _authRepository;
        private readonly IHomeRepository _homeRepository;
        /// <summary>
        /// Set by the first run of IsActiveAction, so viewSetup and its repository calls run only
        /// once for each instance of this view model.
        /// </summary>
        private bool _alreadySetup;
        /// <summary>
        /// Holds the backing storage for most bound properties. Those properties pass its members
        /// by ref to SetProperty, which the language allows only for fields, so they must stay
        /// fields of the context.
        /// </summary>
        private readonly NavigationMenuContext _context;
        /// <summary>
        /// True when the expense permissions report expense claims or credit card reconciliation as
        /// enabled. It stays false while permissions are not loaded or if the call fails, and this
        /// keeps the weExpense entry out of the menu.
        /// </summary>
        private bool _showExpenseClaims;

        //BEGIN: Icon and icon color for user behaviour icon
        private string _userIcon;
        private Color _userIconColor;
        //END: Icon and icon color for user behaviour icon

        //BEGIN - App Version
        private string _appVersion;

        //END - App Version

        public AppMenuViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IExpenseRepository expenseRepository,
            IHomeRepository homeRepository, IAuthRepository authRepository)
            : base(navigationService, pageDialogService)
        {
            HasBackButton = false;
            HasNavigationBar = false;
            _expenseRepository = expenseRepository;
            _homeRepository = homeRepository;
            _authRepository = authRepository;
            // A new context for each instance. Its menu collection is created later by
            // setupDefaultContext, not here.
            _context = new NavigationMenuContext();
            // The first activation triggers viewSetup through this command instead of calling it
            // directly.
            SetupPage = new DelegateCommand(viewSetup);
            MenuNavigateClickCommand = new DelegateCommand<MainMenuNavigationItem>(menuNavigateAction);

            //BEGIN - Running code to ensure proper menu items shows up when dictionary/remote config changes
            RemoteConfigManager.Current
                .SubscribeKeyChangeHandler(
                    new List<ConfigChangedEvent>
                    {
                        new ConfigChangedEvent
                        {
                            // All ten subscriptions share this id, so Destroy can remove them with
                            // one unsubscribe call.
                            Id = _RemoteConfigGuid,
                            Key = "my-profile-toggle",
                            Action = args =>
                            {
                                // The changed value from args.NewValue becomes a toggle config. If
                                // that fails, the handler returns a completed task and the menu
                                // stays as it was.
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                // Uses the same handler as the first setup. A toggle that becomes
                                // available appends its entry at the end of the menu, and one that
                                // stops being available removes it.
                                handleMyProfileConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "my-trips-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                // Same pattern as the profile toggle, applied to the trips entry.
                                handleMyTripsConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "approval-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                handleApprovalConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "we-expense-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                // Uses whatever _showExpenseClaims holds at that moment. Before
                                // viewSetup has loaded permissions it is still false, so an
                                // available toggle adds nothing yet.
                                handleExpenseConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "notifications-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                handleNotificationsConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "contact-us-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                handleContactUsConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "out-of-office-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                handleOutOfOfficeConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "user-feedback-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                handleUserFeedbackConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "login-as-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                handleLoginAsConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        },
                        new ConfigChangedEvent
                        {
                            Id = _RemoteConfigGuid,
                            Key = "logout-toggle",
                            Action = args =>
                            {
                                var result = RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                                if (result.HasFailed)
                                {
                                    return Task.CompletedTask;
                                }

                                handleLogoutConfig(result.Data);
                                return Task.CompletedTask;
                            }
                        }
                    });
            //END - Running code to ensure proper menu items shows up when dictionary/remote config changes
            setupDefaultContext();

            // Runs on every activation but does work only the first time. The flag is set before
            // the command runs, so a second activation during the asynchronous setup also returns
            // at once.
            IsActiveAction = () =>
            {
                if (_alreadySetup)
                    return;
                _alreadySetup = true;
                //BEGIN: ViewSetup() invoker
                SetupPage.Execute();
                //END: ViewSetup() invoker
            };
        }

        /// <summary>
        /// The handlers call Add on NavigationMenuItems, so this collection must exist before any
        /// of them runs.
        /// </summary>
        private void setupDefaultContext()
        {
            _context.NavigationMenuItems = new ObservableCollection<MainMenuNavigationItem>();
        }

        //BEGIN: ViewSetup()
        private async void viewSetup()
        {
            // The label is the configured environment name, a colon and a space, then the current
            // app version reported by Xamarin.Essentials version tracking.
            AppVersion = AppSettingsManager.Settings["AppSettings:General:EnvironmentName"] + ": " + VersionTracking.CurrentVersion;

            //BEGIN - Remote config pages to show
            var myProfileToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("my-profile-toggle").Data;
            // The menu starts in the order of these calls: profile, approval, notifications,
            // contact us, out of office, feedback, logout, login as, trips, and then expense once
            // permissions have loaded.
            handleMyProfileConfig(myProfileToggleConfig);

            // If a lookup's Data is null, handleNavigationItem returns without touching the menu,
            // so that entry is simply missing until a change event supplies a config.
            var approvalToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("approval-toggle").Data;
            handleApprovalConfig(approvalToggleConfig);

            var notificationsToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("notifications-toggle").Data;
            handleNotificationsConfig(notificationsToggleConfig);

            var contactUsToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("contact-us-toggle").Data;
            handleContactUsConfig(contactUsToggleConfig);

            var outOfOfficeToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("out-of-office-toggle").Data;
            handleOutOfOfficeConfig(outOfOfficeToggleConfig);

            var userFeedbackToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("user-feedback-toggle").Data;
            handleUserFeedbackConfig(userFeedbackToggleConfig);

            var logoutToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("logout-toggle").Data;
            handleLogoutConfig(logoutToggleConfig);

            var loginAsToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("login-as-toggle").Data;
            handleLoginAsConfig(loginAsToggleConfig);

            var myTripsToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("my-trips-toggle").Data;
            handleMyTripsConfig(myTripsToggleConfig);
            //END - Remote config pages to show

            //BEGIN - Getting expenses claim toggle has enabled
            var permissionsResult = await _expenseRepository.GetExpensePermissions(true);
            // Only a successful result updates the flag. On failure it keeps its earlier value,
            // which is false on the first setup.
            if (permissionsResult.IsSuccess)
            {
                _showExpenseClaims = permissionsResult.Data.IsExpenseClaimsEnabled ||
                                     permissionsResult.Data.IsCreditCardReconEnabled;
            }
            // Handled after the permission await so handleExpenseConfig sees the loaded
            // _showExpenseClaims value. If it ran earlier, an available toggle would add nothing
            // here.
            var weExpenseToggleConfig =
                RemoteConfigManager.Current.GetFeatureToggleConfig("we-expense-toggle").Data;
            handleExpenseConfig(weExpenseToggleConfig);
            //END - Getting expenses claim toggle has enabled

            //BEGIN - Getting logged in users info
            var loginResult = await _authRepository.GetLoggedInUser();
            // The decision uses the permission result. The user lookup above has already finished,
            // but if this returns true, setup stops and the name, email and behaviour icon are not
            // loaded.
            if( await UnauthorizedUserNavigation(permissionsResult))
                return;

            // Name and email are set only on success. Otherwise they keep their earlier or default
            // values.
            if (loginResult.IsSuccess)
            {
                UserFullName = loginResult.CurrentLoggedInUser.User.FullName;
                EmailAddress = loginResult.CurrentLoggedInUser.User.EmailAddress;
            }
            //END - Getting logged in users info


            //BEGIN - User behaviour icon and icon color    
            var homeResult = await _homeRepository.GetDashboard(false);
            // The dashboard call passes false. A null result, a failed call or missing data hides
            // the behaviour section but leaves the icon and colour unchanged.
            if (homeResult != null && homeResult.IsSuccess && homeResult.Data != null)
            {
                ShowUserBehaviour = homeResult.Data.UserBehaviorShow;
                // The average is divided by 100 to give a fraction, so an average of 72 becomes
                // 0.72.
                UserBehaviourPercentage = homeResult.Data.UserBehaviorAverage / 100d;
                // There are three bands: above 60 is green, above 40 up to 60 is orange, and 40 or
                // below is crimson. For example, 60 falls in the orange band and 40 in the crimson
                // band.
                if (homeResult.Data.UserBehaviorAverage > 60)
                {
                    UserIcon = "\uF118";
                    UserIconColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary");
                }
                else if (homeResult.Data.UserBehaviorAverage > 40 &&
                         homeResult.Data.UserBehaviorAverage <= 60)
                {
                    UserIcon = "\uF11A";
                    UserIconColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.OrangePrimary");
                }
                else
                {
                    UserIcon = "\uF556";
                    UserIconColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Crimson");
                }
            }
            else
            {
                // Hiding the section is the only change on this path.
                ShowUserBehaviour = false;
            }

            //END - User behaviour icon and icon color
        }
        //END: ViewSetup()

        public override void SetPageTitle(string pageTitle = "")
        {
            // Null and empty titles both become an empty string, so this method never leaves
            // PageTitle null.
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else
                PageTitle = pageTitle;
        }

        /// <summary>
        /// Bound list of menu entries. Every add and remove in the handlers acts through this
        /// getter on the context's collection in place.
        /// </summary>
        public ObservableCollection<MainMenuNavigationItem> NavigationMenuItems
        {
            get => _context.NavigationMenuItems;
            set => SetProperty(ref _context.NavigationMenuItems, value);
        }

        /// <summary>
        /// Like the other context-backed properties, this reads a field of _context and writes it
        /// by ref through SetProperty.
        /// </summary>
        public string UserFullName
        {
            get => _context.UserFullName;
            set => SetProperty(ref _context.UserFullName, value);
        }

        public string EmailAddress
        {
            get => _context.EmailAddress;
            set => SetProperty(ref _context.EmailAddress, value);
        }

        public bool ShowUserBehaviour
        {
            get => _context.ShowUserBehaviour;
            set => SetProperty(ref _context.ShowUserBehaviour, value);
        }

        /// <summary>
        /// Icon and colour are kept on this view model rather than in the context. They are set
        /// only when dashboard data loads.
        /// </summary>
        public string UserIcon
        {
            get => _userIcon;
            set => SetProperty(ref _userIcon, value);
        }

        public Color UserIconColor
        {
            get => _userIconColor;
            set => SetProperty(ref _userIconColor, value);
        }

        /// <summary>
        /// Holds the behaviour average divided by 100, as set in viewSetup.
        /// </summary>
        public double UserBehaviourPercentage
        {
            get => _context.UserBehaviourPercentage;
            set => SetProperty(ref _context.UserBehaviourPercentage, value);
        }

        public string AppVersion
        {
            get => _appVersion;
            set => SetProperty(ref _appVersion, value);
        }

        /// <summary>
        /// Runs only from IsActiveAction, on the first activation.
        /// </summary>
        public DelegateCommand SetupPage { get; }
        /// <summary>
        /// Bound to menu taps and receives the tapped entry.
        /// </summary>
        public DelegateCommand<MainMenuNavigationItem> MenuNavigateClickCommand { get; }

        private async void menuNavigateAction(MainMenuNavigationItem item)
        {
            // A null entry is ignored.
            if (item == null)
                return;

            //BEGIN: If its navigation cell type(not Logout), navigate to the note that was clicked
            if (item.CellType == NavigationCellType.Normal)
            {
                // The expense entry is matched by its title, not its URL. It logs its own
                // breadcrumb and goes to the same page its NavigationUrl names.
                if (item.Title == "weExpense")
                {
                    LoggingManager.Current.AddActionBreadcrumb("Expense Menu");
                    await NavigationHandler.NavigateToPageAsync(NavigationService, "ExpenseMenuPage");
                    return;
                }

                // Every other normal entry logs a breadcrumb with its URL and navigates to it.
                // Some URLs carry query strings, such as the approval tab or the feedback flag.
                LoggingManager.Current.AddActionBreadcrumb("Navigating To " + item.NavigationUrl);
                await NavigationHandler.NavigateToPageAsync(NavigationService, item.NavigationUrl);
            }
            //END: If its navigation cell type(not Logout), navigate to the note that was clicked

            //BEGIN: If its anything but navigation cell type(its logout), do the following
            else
            {
                // Any cell type other than Normal takes this branch. In this menu only the logout
                // entry is created with a different cell type.
                try
                {
                    // Shows a loading state on the tapped entry for the whole flow. The finally
                    // block clears it on every path, including cancel, early return and errors.
                    item.IsLoading = true;

                    // Returns true when the user picks the localized Logout button and false for
                    // Cancel. Cancel ends the flow with no further calls.
                    var response = await PageDialogService.DisplayAlertAsync(
                        LocalizationHelper.Localize(LocalizationKey.AreYouSure),
                        LocalizationHelper.Localize(LocalizationKey.AppMenuLogoutPromptMessage),
                        LocalizationHelper.Localize(LocalizationKey.Logout),
                        LocalizationHelper
                            .Localize(LocalizationKey
                                .Cancel)); //BEGIN: Logout prompt popup with localized texts

                    //BEGIN: Popup prompt response ( Logout = true/Cancel = false)
                    if (response)
                    {
                        //BEGIN: While-popup-prompt-sitting-there, call function to logout user from the app if the response is true
                        item.IsLoading = true;

                        //BEGIN - Getting logged in user data to find login type
                        var loginResult = await _authRepository.GetLoggedInUser();
                        // If the user lookup fails, the user goes straight to the login page, and
                        // the repository logout below is skipped on this path.
                        if (loginResult.HasFailed)
                        {
                            LoggingManager.Current.AddActionBreadcrumb("Login");
                            await NavigationHandler.NavigateToLogin(NavigationService);
                            return;
                        }

                        //END - Getting logged in user data to find login type

                        // BEGIN - Checking if its SsoLogout and redirect to its respective page
                        if (IsDeviceOnline() && !string.IsNullOrEmpty(loginResult.CurrentLoggedInUser.Sso.LogoutUrl) &&
                            loginResult.CurrentLoggedInUser.Sso.IsSsoLogin)
                        {
                            // SSO logout runs only when the device is online, a logout URL exists
                            // and the login was SSO. The web page receives the URL, a logout flag
                            // and a title. After this navigation, the local logout and the login
                            // navigation below still run.
                            var np = new NavigationParameters
                            {
                                {"WebUrl", loginResult.CurrentLoggedInUser.Sso.LogoutUrl}, //BEGIN: Passed the logout url
                                {"IsLogout", true},
                                {"WebViewTitle", "Logging Out..."} //BEGIN: Set the WebPageViewControl's title to "Logging Out..."
                            };
                            LoggingManager.Current.AddActionBreadcrumb("Web Page Manager");
                            await NavigationHandler.NavigateToPageAsync(NavigationService, "WebPageManager", np);
                        }
                        //END - Checking if its SsoLogout and redirect to its respective page

                        await _authRepository.Logout(true);
                        // Reached for both SSO and non-SSO logins once the repository logout has
                        // been awaited.
                        LoggingManager.Current.AddActionBreadcrumb("Login");
                        //BEGIN: Call Navigate( Login ) method ( from Services/Navigation namespace )
                        await NavigationHandler.NavigateToLogin(NavigationService);
                        //END: Call Navigate( Login ) method ( from Services/Navigation namespace )
                    }
                    //END: If the response is true to logout
                    //END: While popup prompt sitting there... Call function to logout user from the app if the response is true
                }
                //BEGIN: In case of any error/failure to achieve successful logout
                catch (Exception)
                {
                    // Any exception from the prompt, user lookup, logout or navigation ends here.
                    // The error alert reuses the AreYouSure title and has a single OK button.
                    await PageDialogService.DisplayAlertAsync(
                        LocalizationHelper.Localize(LocalizationKey.AreYouSure),
                        LocalizationHelper.Localize(LocalizationKey.AppMenuLogoutError),
                        LocalizationHelper.Localize(LocalizationKey.System_Ok));
                }
                finally
                {
                    item.IsLoading = false;
                }
            }
            //END: In case of any error/failure to achieve successful logout
            //END: If its anything but navigation cell type(its logout), do the following
        }

        /// <summary>
        /// Each handle…Config method pairs one menu type with the entry to append.
        /// handleNavigationItem decides whether to append it, remove it or leave the menu alone.
        /// </summary>
        private void handleMyProfileConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.MyProfile, () =>
            {
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "My Profile",
                    Icon = "\uF2C2",
                    NavigationUrl = "ProfileMenuPage",
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.MyProfile
                });
            });
        }

        private void handleMyTripsConfig(FeatureToggleConfig config)
        {
            // The icon here is a literal character, while the other entries use escaped code
            // points.
            handleNavigationItem(config, MainMenuItemType.Travel, () =>
            {
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "My Trips",
                    Icon = "✈",
                    NavigationUrl = "MyTripsPage",
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.Travel
                });
            });
        }

        private void handleApprovalConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.Approval, () =>
            {
                // The URL carries a query string that opens the approvals page on its travel tab.
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "Approval",
                    Icon = "\uF336",
                    NavigationUrl = "ApprovalTabsPage?selectedTab=TravelApprovalTabPage",
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.Approval
                });
            });
        }

        private void handleExpenseConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.Expense, () =>
            {
                // Even when the toggle is available, the entry is added only if expense
                // permissions allow it. If they do not, nothing is added, and a later call can
                // still add it once _showExpenseClaims is true.
                if (_showExpenseClaims)
                {
                    NavigationMenuItems.Add(new MainMenuNavigationItem
                    {
                        Title = "weExpense",
                        Icon = "\uE528",
                        NavigationUrl = "ExpenseMenuPage",
                        CellType = NavigationCellType.Normal,
                        MenuType = MainMenuItemType.Expense
                    });
                }
            });
        }

        private void handleNotificationsConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.Notifications, () =>
            {
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "Notifications",
                    Icon = "\uF0A2",
                    NavigationUrl = "NotificationGroupPage",
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.Notifications
                });
            });
        }

        private void handleContactUsConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.ContactUs, () =>
            {
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "Contact Us",
                    Icon = "\uF0A1",
                    NavigationUrl = "ContactUsPage",
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.ContactUs
                });
            });
        }

        private void handleOutOfOfficeConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.OutOfOffice, () =>
            {
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "Out Of Office",
                    Icon = "\uE553",
                    NavigationUrl = "OutOfOfficePage",
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.OutOfOffice
                });
            });
        }

        private void handleUserFeedbackConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.UserFeedback, () =>
            {
                // The query string on this URL tells the feedback page to show its close button.
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "User Feedback",
                    Icon = "\uF086",
                    NavigationUrl =
                        "UserFeedbackPage?user-feedback=true", //BEGIN: Passed the bool to show close button on UserFeedback Page
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.UserFeedback
                });
            });
        }

        private void handleLoginAsConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.LoginAs, () =>
            {
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "Login As",
                    Icon = "\uF234",
                    NavigationUrl = "LoginAsPage",
                    CellType = NavigationCellType.Normal,
                    MenuType = MainMenuItemType.LoginAs
                });
            });
        }

        private void handleLogoutConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config, MainMenuItemType.Logout, () =>
            {
                // The empty URL and the Logout cell type send taps on this entry to the
                // confirmation branch of menuNavigateAction instead of navigation.
                NavigationMenuItems.Add(new MainMenuNavigationItem
                {
                    Title = "Logout",
                    Icon = "\uF08B",
                    NavigationUrl = "", //BEGIN: No need to navigate anywhere because its Logout
                    CellType = NavigationCellType.Logout, //BEGIN: Decides which menu its: e.g.- Logout
                    MenuType = MainMenuItemType.Logout
                });
            });
        }

        /// <summary>
        /// An unavailable toggle removes an existing entry of this type. An available toggle runs
        /// the add action only when no entry of this type exists. Every other case, including a
        /// null config, changes nothing. For example, an available toggle that arrives twice adds
        /// the entry once, because the second call finds it and does nothing.
        /// </summary>
        private void handleNavigationItem(FeatureToggleConfig config, MainMenuItemType itemType, Action action)
        {
            if (config == null)
                return;
            // Matches on MenuType, not on title or URL.
            var matchedMenuItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == itemType);

            if (config.VariationType != VariationType.Available && matchedMenuItem != null)
            {
                NavigationMenuItems.Remove(matchedMenuItem);
            }
            else if (config.VariationType == VariationType.Available && matchedMenuItem == null)
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Removes every key-change handler registered in the constructor, since they all share
        /// _RemoteConfigGuid.
        /// </summary>
        public override void Destroy()
        {
            RemoteConfigManager.Current.UnsubscribeKeyChange(_RemoteConfigGuid);
        }
    }
}
