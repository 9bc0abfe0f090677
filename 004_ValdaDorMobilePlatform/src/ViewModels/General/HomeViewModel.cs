/*
 * Drives the home screen: a grid of navigation tiles switched on and off by remote feature
 * toggles, badge counts from the dashboard, and a bottom sheet of upcoming trips whose position
 * depends on how the trip sync went. Setup runs once, the first time IsActiveAction is invoked. It
 * loads the cached user and expense permissions, sends the user to login if there is no user,
 * builds the tiles, then runs the dashboard counter sync and the trip sync together. On a
 * "FirstTimeLoad" navigation it also checks for a rooted device and runs an app sync. Remote
 * config key changes re-run the matching tile handler while the page is alive, and Destroy removes
 * those subscriptions through the same id. Tile and trip collections live in a HomeContext object
 * that backs the bindable properties.
 */
using Prism.Common;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Misc;
using ValdaDor.Mobile.Platform.Models.DataModels.Misc;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.General
{
    /// <summary>
    /// View model for the home page. IDestructible gives the Destroy hook, which drops the remote
    /// config subscriptions registered in the constructor.
    /// </summary>
    public class HomeViewModel : ValdaDorPermissionViewModelBase, IDestructible
    {
        private readonly ICheckIfRooted _checkIfRooted;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IHomeRepository _homeRepository;
        private readonly IAuthRepository _authRepository;
        private readonly IExpenseRepository _expenseRepository;
        private readonly ITripItineraryRepository _tripItineraryRepository;
        /// <summary>
        /// Set by IsActiveAction the first time it runs and never cleared in this class, so later
        /// activations do not run setup or the syncs again.
        /// </summary>
        private bool _alreadySetup;
        /// <summary>
        /// Holds the backing fields for NavigationMenuItems and UpcomingTripsList. The properties
        /// pass those members by ref to SetProperty, so they must stay fields and cannot become
        /// properties.
        /// </summary>
        private readonly HomeContext _context;

        /// <summary>
        /// Set in viewSetup when expense permissions load and read by handleExpenseConfig. If the
        /// permissions call fails it keeps its earlier value, which starts as false.
        /// </summary>
        private bool _showExpenseClaims;

        /// <summary>
        /// Fractions of the parent height that set where the menu ends and the bottom sheet begins.
        /// With a parent height of 800, Max gives 680, Min gives 600, and the sheet height is 0.78
        /// × 800 = 624. Max is used when there are no trips to show, Min when trips are listed.
        /// </summary>
        private const double MaxTripLayoutPercentage = 0.85;
        private const double MinTripLayoutPercentage = 0.75;
        public const double HeightTripLayoutPercentage = 0.78;

        private bool _showLoadingMenuOptions;
        private int _position;
        private string _syncTripsText;
        /// <summary>
        /// Starts at 0.1 in the constructor and only takes effect on layout after updateConstraints
        /// builds constraints that read it.
        /// </summary>
        private double _tripLayoutPercentage;
        private DashboardDetails _currentDashboard;

        /// <summary>
        /// Wires the commands, sets the starting layout constraints, subscribes to remote config
        /// changes, and installs the one-time setup action. Nothing here loads data; that waits for
        /// activation.
        /// </summary>
        public HomeViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ICheckIfRooted checkIfRooted,
            IDeviceInfoService deviceInfoService, IHomeRepository homeRepository, IAuthRepository authRepository, IExpenseRepository expenseRepository,
            ITripItineraryRepository tripItineraryRepository)
            : base(navigationService, pageDialogService)
        {
            _checkIfRooted = checkIfRooted;
            _deviceInfoService = deviceInfoService;
            _homeRepository = homeRepository;
            _authRepository = authRepository;
            _expenseRepository = expenseRepository;
            _tripItineraryRepository = tripItineraryRepository;
            _context = new HomeContext();

            SetupPage = new DelegateCommand(viewSetup);
            // The view may pass a null parameter, which is treated as false. The parameter only
            // decides whether a "Sync Dashboard" breadcrumb is logged.
            SyncDashboardTripsClickCommand = new DelegateCommand<bool?>(async (refresh) => await syncDashboardTrips(refresh ?? false));
            NavigateToTripItemClickCommand = new DelegateCommand<TravelCartSummary>(navigateToTripItemAction);
            CopyConfirmationNumberClickCommand = new DelegateCommand<string>(copyConfirmationNumberAction);

            setupDefaultContext();

            // Initial values.
            TripLayoutPercentage = 0.1d;
            // Menu area is pinned at the top-left corner and spans the full width. Its height
            // starts at 0.85 × parent height (800 → 680) until updateConstraints replaces it with
            // one based on TripLayoutPercentage.
            MenuOptionsXConstraint = Constraint.Constant(0);
            MenuOptionsYConstraint = Constraint.Constant(0);
            MenuOptionsHeightConstraint = Constraint.RelativeToParent(parent => MaxTripLayoutPercentage * parent.Height);
            MenuOptionsWidthConstraint = Constraint.RelativeToParent(parent => parent.Width);

            BottomSheetYConstraint = Constraint.Constant(0);
            // This later assignment is the Y constraint in effect, so the sheet starts at 0.85 ×
            // parent height. Together with the 0.78 height, its bottom edge lies past the parent
            // height, for example 680 + 624 = 1304 on a parent of 800.
            BottomSheetYConstraint = Constraint.RelativeToParent(parent => MaxTripLayoutPercentage * parent.Height);
            BottomSheetHeightConstraint = Constraint.RelativeToParent(parent => parent.Height * HeightTripLayoutPercentage);
            BottomSheetWidthConstraint = Constraint.RelativeToParent(parent => parent.Width);

            // Assigning through the property stores a fresh collection in the context, so the
            // trips list is never null when syncDashboardTrips calls Any() on it.
            UpcomingTripsList = new ObservableCollection<TravelCartSummary>();

            // Set up RemoteConfig listeners
            RemoteConfigManager.Current.SubscribeKeyChangeHandler(new List<ConfigChangedEvent>
            {
                new ConfigChangedEvent
                {
                    Id = _RemoteConfigGuid,
                    Key = "book-now-toggle",
                    Action = args =>
                    {
                        // The four travel-related keys ignore the new value and call
                        // handleTravelConfig. That method re-reads all four toggles itself,
                        // because the travel tiles depend on the keys together rather than on one
                        // key alone.
                        handleTravelConfig();
                        return Task.CompletedTask;
                    }
                },
                new ConfigChangedEvent
                {
                    Id = _RemoteConfigGuid,
                    Key = "book-rewards-travel-toggle",
                    Action = args =>
                    {
                        handleTravelConfig();
                        return Task.CompletedTask;
                    }
                },
                new ConfigChangedEvent
                {
                    Id = _RemoteConfigGuid,
                    Key = "old-trip-manager-toggle",
                    Action = args =>
                    {
                        handleTravelConfig();
                        return Task.CompletedTask;
                    }
                },
                new ConfigChangedEvent
                {
                    Id = _RemoteConfigGuid,
                    Key = "manager-menu-toggle",
                    Action = args =>
                    {
                        handleTravelConfig();
                        return Task.CompletedTask;
                    }
                },
                new ConfigChangedEvent
                {
                    Id = _RemoteConfigGuid,
                    Key = "notifications-toggle",
                    Action = args =>
                    {
                        // The changed value is parsed into a toggle config. If parsing fails, the
                        // menu is left as it is; otherwise the notifications tile is added or
                        // removed to match.
                        var featureToggleConfigNotificationsResult =
                            RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                        if (featureToggleConfigNotificationsResult.HasFailed)
                        {
                            return Task.CompletedTask;
                        }

                        handleNotificationsConfig(featureToggleConfigNotificationsResult.Data);
                        return Task.CompletedTask;
                    }
                },
                new ConfigChangedEvent
                {
                    Id = _RemoteConfigGuid,
                    Key = "approval-toggle",
                    Action = args =>
                    {
                        // Same pattern as notifications: a value that fails to parse leaves the
                        // approvals tile unchanged.
                        var featureToggleConfigApprovalsResult =
                            RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                        if (featureToggleConfigApprovalsResult.HasFailed)
                        {
                            return Task.CompletedTask;
                        }

                        handleApprovalConfig(featureToggleConfigApprovalsResult.Data);
                        return Task.CompletedTask;
                    }
                },
                new ConfigChangedEvent
                {
                    Id = _RemoteConfigGuid,
                    Key = "my-profile-toggle",
                    Action = args =>
                    {
                        // A profile toggle value that fails to parse is ignored, and the current
                        // tile state is kept.
                        var featureToggleConfigProfileResult =
                            RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                        if (featureToggleConfigProfileResult.HasFailed)
                        {
                            return Task.CompletedTask;
                        }

                        handleProfileConfig(featureToggleConfigProfileResult.Data);
                        return Task.CompletedTask;
                    }
                },
                new ConfigChangedEvent
                {
                    Id = _RemoteConfigGuid,
                    Key = "we-expense-toggle",
                    Action = args =>
                    {
                        // Turning the expense toggle on adds the tile only if _showExpenseClaims
                        // is already true from the permissions loaded in viewSetup.
                        var featureToggleConfigExpenseResult =
                            RemoteConfigManager.Current.GetFeatureToggleConfig(args.NewValue);
                        if (featureToggleConfigExpenseResult.HasFailed)
                        {
                            return Task.CompletedTask;
                        }

                        handleExpenseConfig(featureToggleConfigExpenseResult.Data);
                        return Task.CompletedTask;
                    }
                }
            });

            // The guard flag is set before SetupPage runs, so a second invocation during a
            // still-running setup returns at once instead of starting another sync.
            IsActiveAction = () =>
            {
                if (_alreadySetup)
                    return;

                _alreadySetup = true;

                SetupPage.Execute();
            };
        }

        private void setupDefaultContext()
        {
        }

        /// <summary>
        /// Both the user and the permissions calls are awaited before the user result is checked.
        /// With no cached user, the method logs a breadcrumb, goes to login and returns, so no
        /// tiles are built and no sync starts.
        /// </summary>
        async void viewSetup()
        {
            // Stays false while the user and permissions load, and becomes true once the tiles
            // have been built.
            ShowLoadingMenuOptions = false;

            var syncTasks = new List<Task>();

            // Perform  the following operations before every page loaded.
            var cachedUser = await _authRepository.GetLoggedInUser();

            var permissionsResult = await _expenseRepository.GetExpensePermissions(true);

            if (cachedUser.HasFailed)
            {
                LoggingManager.Current.AddActionBreadcrumb("Login");
                await NavigationHandler.NavigateToLogin(NavigationService);
                return;
            }

            // Expense claims count as shown when either claims or credit card reconciliation is
            // enabled. A failed or empty permissions result leaves the flag unchanged.
            if (permissionsResult.IsSuccess && permissionsResult.Data != null)
                _showExpenseClaims = permissionsResult.Data.IsExpenseClaimsEnabled || permissionsResult.Data.IsCreditCardReconEnabled;

            // Must come after _showExpenseClaims is set, because the expense tile reads it. Must
            // also come before the counter sync, which writes badges only onto tiles that already
            // exist.
            setupNavigationItems();

            ShowLoadingMenuOptions = true;
            bool getLiveData = false;
            // Only a navigation carrying "FirstTimeLoad" requests live dashboard data, runs the
            // rooted check and starts the app sync. The rooted check is awaited first, so its
            // alert and app close happen before any sync starts.
            if (NavigationParameters.ContainsKey("FirstTimeLoad"))
            {
                getLiveData = true;
                await checkIfRooted();
                syncTasks.Add(_homeRepository.SyncApp());
            }

            // The counter sync and the trip sync, plus the app sync when added, run at the same
            // time, and WhenAll waits for all of them.
            syncTasks.Add(syncDashboardCounters(getLiveData));
            syncTasks.Add(syncDashboardTrips());

            await Task.WhenAll(syncTasks);
        }

        /// <summary>
        /// Always use Localization for the title.
        /// If a title has been given this will override the localized value.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            // A null or empty title falls back to "ValdaDor"; any other value is used as given.
            if (String.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "ValdaDor";
            }
            else
                PageTitle = pageTitle;
        }

        /// <summary>
        /// The setter raises change notification only when a different collection is assigned.
        /// Adding or removing tiles goes through the collection's own notifications instead.
        /// </summary>
        public ObservableCollection<HomeNavigationMenuItemBase> NavigationMenuItems
        {
            get => _context.NavigationMenuItems;
            set => SetProperty(ref _context.NavigationMenuItems, value);
        }

        public ObservableCollection<TravelCartSummary> UpcomingTripsList
        {
            get => _context.UpcomingTrips;
            set => SetProperty(ref _context.UpcomingTrips, value);
        }

        public bool ShowLoadingMenuOptions
        {
            get => _showLoadingMenuOptions;
            set => SetProperty(ref _showLoadingMenuOptions, value);
        }

        public int Position
        {
            get => _position;
            set => SetProperty(ref _position, value);
        }

        public string SyncTripsText
        {
            get => _syncTripsText;
            set => SetProperty(ref _syncTripsText, value);
        }

        public double TripLayoutPercentage
        {
            get => _tripLayoutPercentage;
            set => SetProperty(ref _tripLayoutPercentage, value);
        }

        /// <summary>
        /// Private, but still set through SetProperty. It holds the last successful dashboard
        /// result that the badge counts are copied from.
        /// </summary>
        private DashboardDetails CurrentDashboard
        {
            get => _currentDashboard;
            set => SetProperty(ref _currentDashboard, value);
        }

        /// <summary>
        /// Run once by IsActiveAction; it calls viewSetup.
        /// </summary>
        public DelegateCommand SetupPage { get; }

        /// <summary>
        /// Refreshes home and upcoming trips.
        /// </summary>
        public DelegateCommand<bool?> SyncDashboardTripsClickCommand { get; }

        public DelegateCommand<TravelCartSummary> NavigateToTripItemClickCommand { get; }

        public DelegateCommand<string> CopyConfirmationNumberClickCommand { get; set; }

        /// <summary>
        /// The breadcrumb is logged even for a null item. Only a non-null item navigates, and it
        /// passes its CartGuid under the "Guid" key to the itinerary page.
        /// </summary>
        async void navigateToTripItemAction(TravelCartSummary item)
        {
            LoggingManager.Current.AddActionBreadcrumb("Trip Itinerary");
            if (item != null)
            {
                await NavigationHandler.NavigateToPageAsync(NavigationService, "TripItineraryPage", new NavigationParameters { { "Guid", item.CartGuid } });
            }
        }

        private void copyConfirmationNumberAction(string confirmationNumber)
        {
            // The clipboard write is dispatched to the main thread, so the command can be raised
            // from any thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Clipboard.SetTextAsync(confirmationNumber);
            });
        }

        /// <summary>
        /// On a rooted device the alert is awaited, so the user sees it and taps OK before
        /// CloseApplication runs. Any exception from detection or the dialog is logged and
        /// swallowed, so setup goes on.
        /// </summary>
        async Task checkIfRooted()
        {
            try
            {
                if (_checkIfRooted.IsRooted())
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Home_Rooted_Title), LocalizationHelper.Localize(LocalizationKey.DeviceRootedError), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    _deviceInfoService.CloseApplication();
                }
            }
            catch (Exception ex)
            {
                LogException(ex, "Check if rooted");
            }
        }

        /// <summary>
        /// Only a successful result updates the badges, with counts converted to strings (3 → "3").
        /// Tiles switched off by a toggle are absent and are skipped. A failed result leaves the
        /// badges at their previous values, which is "0" for newly added tiles.
        /// </summary>
        async Task syncDashboardCounters(bool getLiveData)
        {
            var dashboardStats = await _homeRepository.GetDashboard(getLiveData);
            if (dashboardStats.IsSuccess)
            {
                CurrentDashboard = dashboardStats.Data;
                var notifications = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.Notifications);
                if (notifications != null && CurrentDashboard != null)
                    notifications.BadgeCount = CurrentDashboard.NotificationsCount.ToString();

                var approvals = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.Approval);
                if (approvals != null && CurrentDashboard != null)
                    approvals.BadgeCount = CurrentDashboard.ApprovalsCount.ToString();
            }
        }

        /// <summary>
        /// Outcomes: a failure with cache shows an alert and then goes on with the cached data. A
        /// failure without cache keeps the existing list. An empty result clears the list. Any
        /// other result replaces the list, sorted by start date. Each path sets the layout
        /// fraction, the status and the heading text to match.
        /// </summary>
        async Task syncDashboardTrips(bool? forceRefresh = false)
        {
            try
            {
                ChangeContentStatus(LoadingStatus.Loading);
                SyncTripsText = "Syncing Trips...";
                if (forceRefresh.HasValue && forceRefresh.GetValueOrDefault())
                {
                    LoggingManager.Current.AddActionBreadcrumb("Sync Dashboard");
                }

                var output = await _tripItineraryRepository.GetFutureTripDetails();

                // When the base class reports that the user was logged out, the method returns at
                // once and does not change the layout, status or heading.
                var isLoggedOut = await UnauthorizedUserNavigation(output);
                if (isLoggedOut)
                    return;

                // A failure that still has cached data only adds an alert with the service's user
                // message. Execution then continues, so the cached trips are shown by the code
                // below.
                if (output != null && output.HasFailed && output.HasCachedData)
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Home_Rooted_Title), output.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                // Without cache, the previously loaded trips stay in place. If the list is empty
                // the sheet drops to 0.85 with NoContent; if it holds, say, two trips, it uses
                // 0.75 with ShowContent.
                if (output != null && output.HasFailed && !output.HasCachedData)
                {
                    if (!UpcomingTripsList.Any())
                    {
                        TripLayoutPercentage = MaxTripLayoutPercentage;
                        updateConstraints();
                        ChangeContentStatus(LoadingStatus.NoContent);
                    }
                    else
                    {
                        TripLayoutPercentage = MinTripLayoutPercentage;
                        updateConstraints();
                        ChangeContentStatus(LoadingStatus.ShowContent);
                    }
                    SyncTripsText = "Failed To Sync Trips";
                    return;
                }

                // With Data present but empty, the list is cleared and the empty state shown.
                if (output.Data != null && !output.Data.Any())
                {
                    // An empty trip list pushes the sheet down to 0.85 and clears any trips left
                    // from an earlier sync, so stale trips are not shown.
                    TripLayoutPercentage = MaxTripLayoutPercentage;
                    updateConstraints();
                    ChangeContentStatus(LoadingStatus.NoContent);
                    SyncTripsText = "No Upcoming Trips";
                    if (UpcomingTripsList.Any())
                        UpcomingTripsList.Clear();
                    return;
                }

                if (output.Data != null)
                {
                    // A new sorted collection (earliest ItemStartDate first) is assigned instead
                    // of changing the old one, so the binding sees a property change.
                    UpcomingTripsList = output.Data.OrderBy(x => x.ItemStartDate).ToObservableCollection();
                }

                // Also reached on a successful result whose Data is null. In that case the
                // existing list is kept and shown with the 0.75 layout.
                TripLayoutPercentage = MinTripLayoutPercentage;
                updateConstraints();
                SyncTripsText = "Upcoming Trips";
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            catch (Exception e)
            {
                // Any exception thrown during the sync lands here and gets the same layout
                // fallback as a failure without cache.
                LogException(e, "Sync dashboard trips");
                if (!UpcomingTripsList.Any())
                {
                    TripLayoutPercentage = MaxTripLayoutPercentage;
                    updateConstraints();
                    ChangeContentStatus(LoadingStatus.NoContent);
                }
                else
                {
                    TripLayoutPercentage = MinTripLayoutPercentage;
                    updateConstraints();
                    ChangeContentStatus(LoadingStatus.ShowContent);
                }
                SyncTripsText = "Failed To Sync Trips";
            }
        }

        /// <summary>
        /// Reads the current value of each toggle. If a lookup's Data is null, handleNavigationItem
        /// leaves that tile as it is. New tiles are appended, so on the first build they appear in
        /// call order: notifications, approvals, profile, travel tiles, expense. Tiles added later
        /// by a toggle change go to the end.
        /// </summary>
        private void setupNavigationItems()
        {
            //Notifications toggle
            var notificationsToggleConfig = RemoteConfigManager.Current.GetFeatureToggleConfig("notifications-toggle").Data;
            // Adds the notifications tile with badge "0". syncDashboardCounters overwrites that
            // badge once the dashboard loads.
            handleNotificationsConfig(notificationsToggleConfig);

            //Approvals toggle
            var approvalsToggleConfig = RemoteConfigManager.Current.GetFeatureToggleConfig("approval-toggle").Data;
            handleApprovalConfig(approvalsToggleConfig);

            //My Profile Toggle
            var profileToggleConfig = RemoteConfigManager.Current.GetFeatureToggleConfig("my-profile-toggle").Data;
            handleProfileConfig(profileToggleConfig);

            //Travel Menu Toggle
            handleTravelConfig();

            // WeExpense Toggle
            var expenseToggle = RemoteConfigManager.Current.GetFeatureToggleConfig("we-expense-toggle").Data;
            handleExpenseConfig(expenseToggle);
        }

        /// <summary>
        /// Adds the notifications tile only if it is absent and the toggle is available, and
        /// removes it if the toggle is not available.
        /// </summary>
        void handleNotificationsConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config,
                HomeMenuItemType.Notifications,
                () =>
                {
                    NavigationMenuItems.Add(new HomeNavigationMenuItemBase
                    {
                        Title = "NOTIFICATIONS",
                        Icon = "\uF0A1",
                        CellType = NavigationCellType.Normal,
                        BadgeCount = "0",
                        GradientLightColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Notifications.Gradient.Light"),
                        GradientMediumColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Notifications.Gradient.Medium"),
                        GradientDarkColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Notifications.Gradient.Dark"),
                        NavigationCommand = new DelegateCommand(async () =>
                        {
                            LoggingManager.Current.AddActionBreadcrumb("Notifications");
                            await NavigationHandler.NavigateToPageAsync(NavigationService, "NotificationGroupPage");
                        }),
                        MenuType = HomeMenuItemType.Notifications
                    });
                }
            );
        }

        /// <summary>
        /// The approvals tile opens the approvals tabs with the travel approval tab selected, and
        /// passes "FromHome" as true.
        /// </summary>
        void handleApprovalConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config,
                HomeMenuItemType.Approval,
                () =>
                {
                    NavigationMenuItems.Add(new HomeNavigationMenuItemBase
                    {
                        Title = "APPROVALS",
                        Icon = "\uF336",
                        CellType = NavigationCellType.Normal,
                        BadgeCount = "0",
                        GradientLightColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Approvals.Gradient.Light"),
                        GradientMediumColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Approvals.Gradient.Medium"),
                        GradientDarkColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Approvals.Gradient.Dark"),
                        NavigationCommand = new DelegateCommand(async () =>
                        {
                            LoggingManager.Current.AddActionBreadcrumb("Approval");
                            await NavigationHandler.NavigateToPageAsync(NavigationService, "ApprovalTabsPage?selectedTab=TravelApprovalTabPage", new NavigationParameters { { "FromHome", true } });
                        }),
                        MenuType = HomeMenuItemType.Approval
                    });
                }
            );
        }

        /// <summary>
        /// The profile tile follows the same add/remove rules and pushes the profile menu page.
        /// </summary>
        void handleProfileConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config,
                HomeMenuItemType.MyProfile,
                () =>
                {
                    NavigationMenuItems.Add(new HomeNavigationMenuItemBase
                    {
                        Title = "MY PROFILE",
                        Icon = "\uF2C2",
                        CellType = NavigationCellType.Normal,
                        BadgeCount = "0",
                        GradientLightColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Profile.Gradient.Light"),
                        GradientMediumColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Profile.Gradient.Medium"),
                        GradientDarkColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Profile.Gradient.Dark"),
                        NavigationCommand = new DelegateCommand(async () =>
                        {
                            LoggingManager.Current.AddActionBreadcrumb("Profile Menu");
                            await NavigationHandler.NavigateToPageAsync(NavigationService, "ProfileMenuPage");
                        }),
                        MenuType = HomeMenuItemType.MyProfile
                    });
                }
            );
        }

        /// <summary>
        /// Picks one of two tile sets based on "manager-menu-toggle". With it available: a TRAVEL
        /// tile, BookNow governed by "book-now-toggle", and MyTrips and BookNowWeb removed.
        /// Otherwise: MyTrips governed by "old-trip-manager-toggle", BookNowWeb by
        /// "book-rewards-travel-toggle", and TravelMenu and BookNow removed. Unlike
        /// handleNavigationItem, a null config here counts as unavailable and removes the tile.
        /// </summary>
        void handleTravelConfig()
        {
            HomeNavigationMenuItemBase existingItem;
            var managerMenuConfig = RemoteConfigManager.Current.GetFeatureToggleConfig("manager-menu-toggle").Data;
            // A missing or non-available manager config selects the non-manager branch.
            var hasManagerMenu = managerMenuConfig != null && managerMenuConfig.VariationType == VariationType.Available;
            existingItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.TravelMenu);
            if (hasManagerMenu)
            {
                if (existingItem == null)
                {
                    NavigationMenuItems.Add(new HomeNavigationMenuItemBase
                    {
                        Title = "TRAVEL",
                        Icon = "\uE58F",
                        CellType = NavigationCellType.Normal,
                        BadgeCount = "0",
                        GradientLightColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Travel.Gradient.Light"),
                        GradientMediumColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Travel.Gradient.Medium"),
                        GradientDarkColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Travel.Gradient.Dark"),
                        NavigationCommand = new DelegateCommand(async () =>
                        {
                            LoggingManager.Current.AddActionBreadcrumb("Travel Menu");
                            await NavigationHandler.SelectRootTabAsync(NavigationService, "TravelMenuPage");
                        }),
                        MenuType = HomeMenuItemType.TravelMenu
                    });
                }

                // Switching into manager mode removes the non-manager tiles, so the two sets never
                // show at the same time.
                existingItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.BookNowWeb);   //Rewards as manager will never appear
                if (existingItem != null)
                {
                    NavigationMenuItems.Remove(existingItem);
                }

                existingItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.MyTrips);
                if (existingItem != null)
                {
                    NavigationMenuItems.Remove(existingItem);
                }

                var travelBookingConfig =
                    RemoteConfigManager.Current.GetFeatureToggleConfig("book-now-toggle").Data;

                existingItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.BookNow);

                //The book now travel button can still appear for manager menu if this is turned on
                if (travelBookingConfig != null && travelBookingConfig.VariationType == VariationType.Available)
                {
                    // An existing BookNow tile is kept, not rebuilt, so repeated change events do
                    // not add duplicates.
                    if (existingItem == null)
                    {
                        NavigationMenuItems.Add(new HomeNavigationMenuItemBase
                        {
                            Title = "BOOK NOW",
                            Icon = "\uF5B0",
                            CellType = NavigationCellType.Normal,
                            BadgeCount = "0",
                            GradientLightColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.BookNow.Gradient.Light"),
                            GradientMediumColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.BookNow.Gradient.Medium"),
                            GradientDarkColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.BookNow.Gradient.Dark"),
                            NavigationCommand = new DelegateCommand(async () =>
                            {
                                // travelBookingConfig is captured when the tile is created. The
                                // alert therefore shows the message from that moment until the
                                // tile is removed and added again.
                                if (!string.IsNullOrEmpty(travelBookingConfig.Message))
                                {
                                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Home_Rooted_Title), travelBookingConfig.Message, "OK");
                                }
                                // The tab switch comes first, so the current page read below
                                // belongs to the travel tab. NewBookingPage is then pushed on that
                                // page's own navigation service, on the main thread. If the
                                // binding context is not a ValdaDorViewModelBase, only the tab
                                // switch happens.
                                await NavigationHandler.SelectRootTabAsync(NavigationService, "TravelMenuPage");
                                LoggingManager.Current.AddActionBreadcrumb("Book Now");
                                var currentPageContext = PageUtilities.GetCurrentPage(Application.Current.MainPage).BindingContext;
                                // If the current page's binding context is not a
                                // ValdaDorViewModelBase, only the tab switch happens.
                                if (currentPageContext is ValdaDorViewModelBase vm)
                                {
                                    Device.BeginInvokeOnMainThread(
                                        async () => await NavigationHandler.NavigateToPageAsync(vm.NavigationService, "NewBookingPage"));
                                }
                            }),
                            MenuType = HomeMenuItemType.BookNow
                        });
                    }
                }
                else
                {
                    if (existingItem != null)
                    {
                        NavigationMenuItems.Remove(existingItem);
                    }
                }
            }
            else
            {
                // In non-manager mode, MyTrips follows the old-trip-manager toggle and is removed
                // when that toggle is missing or not available.
                var oldTripManagerMenuConfig =
                    RemoteConfigManager.Current.GetFeatureToggleConfig("old-trip-manager-toggle").Data;

                existingItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.MyTrips);
                if (oldTripManagerMenuConfig != null && oldTripManagerMenuConfig.VariationType == VariationType.Available)
                {
                    if (existingItem == null)
                    {
                        // MyTrips reuses the travel gradient colours. Tapping it switches to the
                        // travel tab and then pushes MyTripsPage from that tab's current page.
                        NavigationMenuItems.Add(new HomeNavigationMenuItemBase
                        {
                            Title = "MY TRIPS",
                            Icon = "\uE22C",
                            CellType = NavigationCellType.Normal,
                            BadgeCount = "0",
                            GradientLightColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Travel.Gradient.Light"),
                            GradientMediumColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Travel.Gradient.Medium"),
                            GradientDarkColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.Travel.Gradient.Dark"),
                            NavigationCommand = new DelegateCommand(async () =>
                            {
                                await NavigationHandler.SelectRootTabAsync(NavigationService, "TravelMenuPage");

                                LoggingManager.Current.AddActionBreadcrumb("My Trips");
                                var currentPageContext = PageUtilities.GetCurrentPage(Application.Current.MainPage).BindingContext;
                                if (currentPageContext is ValdaDorViewModelBase vm)
                                {
                                    Device.BeginInvokeOnMainThread(
                                        async () => await NavigationHandler.NavigateToPageAsync(vm.NavigationService, "MyTripsPage"));
                                }
                            }),
                            MenuType = HomeMenuItemType.MyTrips
                        });
                    }
                }
                else
                {
                    if (existingItem != null)
                    {
                        NavigationMenuItems.Remove(existingItem);
                    }
                }

                // These two removals drop the manager-only tiles when the manager toggle turns off
                // while the page is alive.
                existingItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.TravelMenu);
                if (existingItem != null)
                {
                    NavigationMenuItems.Remove(existingItem);
                }

                existingItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.BookNow);
                if (existingItem != null)
                {
                    NavigationMenuItems.Remove(existingItem);
                }

                var rewardsBookingConfig =
                    RemoteConfigManager.Current.GetFeatureToggleConfig("book-rewards-travel-toggle").Data;

                existingItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == HomeMenuItemType.BookNowWeb);
                if (rewardsBookingConfig != null && rewardsBookingConfig.VariationType == VariationType.Available)
                {
                    if (existingItem == null)
                    {
                        // This tile is also titled "BOOK NOW" but has MenuType BookNowWeb, which
                        // is what the add and remove lookups use to tell it apart from the manager
                        // one.
                        NavigationMenuItems.Add(new HomeNavigationMenuItemBase
                        {
                            Title = "BOOK NOW",
                            Icon = "\uF5B0",
                            CellType = NavigationCellType.Normal,
                            BadgeCount = "0",
                            GradientLightColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.BookNow.Gradient.Light"),
                            GradientMediumColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.BookNow.Gradient.Medium"),
                            GradientDarkColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Home.BookNow.Gradient.Dark"),
                            NavigationCommand = new DelegateCommand(async () =>
                            {
                                // Same order as the other travel tiles: switch the tab, then push
                                // RewardsBookNowWebPage from the travel tab's current page when
                                // its context is a ValdaDorViewModelBase.
                                await NavigationHandler.SelectRootTabAsync(NavigationService, "TravelMenuPage");
                                LoggingManager.Current.AddActionBreadcrumb("Rewards Book Now - Web Version");
                                var currentPageContext = PageUtilities.GetCurrentPage(Application.Current.MainPage).BindingContext;
                                if (currentPageContext is ValdaDorViewModelBase vm)
                                {
                                    Device.BeginInvokeOnMainThread(
                                        async () => await NavigationHandler.NavigateToPageAsync(vm.NavigationService, "RewardsBookNowWebPage"));
                                }
                            }),
                            MenuType = HomeMenuItemType.BookNowWeb
                        });
                    }
                }
                else
                {
                    if (existingItem != null)
                    {
                        NavigationMenuItems.Remove(existingItem);
                    }
                }
            }
        }

        /// <summary>
        /// The expense tile needs both an available toggle and _showExpenseClaims. With the toggle
        /// on but claims false, nothing is added. Removal depends on the toggle only, so a tile
        /// that was added stays even if permissions would now hide it.
        /// </summary>
        void handleExpenseConfig(FeatureToggleConfig config)
        {
            handleNavigationItem(config,
                HomeMenuItemType.Expense,
                () =>
                {
                    if (_showExpenseClaims)
                    {
                        NavigationMenuItems.Add(new HomeNavigationMenuItemBase
                        {
                            Title = "WEEXPENSE",
                            Icon = "\uE528",
                            CellType = NavigationCellType.Normal,
                            BadgeCount = "0",
                            GradientLightColour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Expense.WeExpense.Gradient.Light"),
                            GradientMediumColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Expense.WeExpense.Gradient.Medium"),
                            GradientDarkColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Expense.WeExpense.Gradient.Dark"),
                            NavigationCommand = new DelegateCommand(async () =>
                            {
                                LoggingManager.Current.AddActionBreadcrumb("Expense Menu");

                                await NavigationHandler.SelectRootTabAsync(NavigationService, "ExpenseMenuPage");
                            }),
                            MenuType = HomeMenuItemType.Expense
                        });
                    }
                }
            );
        }

        /// <summary>
        /// Four cases: a null config does nothing; a non-available config removes an existing tile;
        /// an available config with no tile runs the add action; an available config with the tile
        /// already present does nothing, so repeated calls never add duplicates.
        /// </summary>
        void handleNavigationItem(FeatureToggleConfig config, HomeMenuItemType itemType, Action action)
        {
            if (config == null)
            {
                return;
            }

            var navigationItem = NavigationMenuItems.FirstOrDefault(x => x.MenuType == itemType);
            if (config.VariationType != VariationType.Available)
            {
                //Only remove from nav item list is this item already exists
                if (navigationItem != null)
                {
                    NavigationMenuItems.Remove(navigationItem);
                }
            }
            else if (config.VariationType == VariationType.Available && navigationItem == null)
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Without the unsubscribe, the singleton config manager would keep calling handlers on
        /// this view model after the page is destroyed.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            RemoteConfigManager.Current.UnsubscribeKeyChange(_RemoteConfigGuid);
        }

        /// <summary>
        /// The layout constraint properties below raise change notification when a new Constraint
        /// is assigned, so the view can lay out again with the new values.
        /// </summary>
        private Constraint _menuOptionsXConstraint;

        public Constraint MenuOptionsXConstraint
        {
            get => _menuOptionsXConstraint;
            set => SetProperty(ref _menuOptionsXConstraint, value);
        }

        private Constraint _menuOptionsYConstraint;

        public Constraint MenuOptionsYConstraint
        {
            get => _menuOptionsYConstraint;
            set => SetProperty(ref _menuOptionsYConstraint, value);
        }

        private Constraint _menuOptionsHeightConstraint;

        public Constraint MenuOptionsHeightConstraint
        {
            get => _menuOptionsHeightConstraint;
            set => SetProperty(ref _menuOptionsHeightConstraint, value);
        }

        private Constraint _menuOptionsWidthConstraint;

        public Constraint MenuOptionsWidthConstraint
        {
            get => _menuOptionsWidthConstraint;
            set => SetProperty(ref _menuOptionsWidthConstraint, value);
        }

        /// <summary>
        /// Only the getter and setter appear here; the constructor does not assign this X
        /// constraint.
        /// </summary>
        private Constraint _bottomSheetXConstraint;

        public Constraint BottomSheetXConstraint
        {
            get => _bottomSheetXConstraint;
            set => SetProperty(ref _bottomSheetXConstraint, value);
        }

        private Constraint _bottomSheetYConstraint;

        public Constraint BottomSheetYConstraint
        {
            get => _bottomSheetYConstraint;
            set => SetProperty(ref _bottomSheetYConstraint, value);
        }

        private Constraint _bottomSheetHeightConstraint;

        public Constraint BottomSheetHeightConstraint
        {
            get => _bottomSheetHeightConstraint;
            set => SetProperty(ref _bottomSheetHeightConstraint, value);
        }

        private Constraint _bottomSheetWidthConstraint;

        public Constraint BottomSheetWidthConstraint
        {
            get => _bottomSheetWidthConstraint;
            set => SetProperty(ref _bottomSheetWidthConstraint, value);
        }

        /// <summary>
        /// Constraint objects are rebuilt so that change notification fires. Their lambdas read
        /// TripLayoutPercentage when layout runs. At 0.75 and a parent height of 800, the menu is
        /// 600 high and the sheet starts at 630; at 0.85 they are 680 and 710, so there is a
        /// 30-unit gap between them.
        /// </summary>
        void updateConstraints()
        {
            MenuOptionsHeightConstraint = Constraint.RelativeToParent(parent => TripLayoutPercentage * parent.Height);
            BottomSheetYConstraint = Constraint.RelativeToParent(parent => TripLayoutPercentage * parent.Height + 30);
        }
    }
}
