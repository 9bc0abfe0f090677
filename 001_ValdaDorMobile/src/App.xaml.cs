/*
 * Sets up and runs the app's lifecycle on Prism with Unity. Prism runs RegisterTypes before
 * OnInitialized: RegisterTypes reads AppSettingsManager to build one cache and one service
 * configuration, then hands both to each feature area's registration. OnInitialized starts version
 * tracking, the Syncfusion licence, XAML resources and logging, then navigates to the entry page.
 * The _cacheManager field links registration to OnSleep, which flushes that same cache. Incoming
 * app links are accepted only when they begin with the configured web server address, and resuming
 * with a live booking refreshes its timer.
 */
using System;
using System.Diagnostics;
using Prism;
using Prism.Unity;
using Xamarin.Forms;
using Prism.Ioc;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Syncfusion.Licensing;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Config;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Platform.Services.AppLink;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.PushNotification;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Services.Cache;
using ValdaDor.Mobile.Services.Configuration;
using Xamarin.Essentials;
using VersionTracking = Xamarin.Essentials.VersionTracking;
using EnvironmentType = ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Environment.EnvironmentType;

namespace ValdaDor.Mobile
{
    public partial class App
    {
        /// <summary>
        /// Unlike the constructor below, this one does not initialise push notifications.
        /// </summary>
        public App()
        {
        }

        /// <summary>
        /// The initializer is passed to the Prism base so the platform project can add its own
        /// registrations.
        /// </summary>
        public App(IPlatformInitializer initializer)
            : base(initializer)
        {
            // Push notification setup runs only after the base constructor has finished.
            PushManager.Current.Init();
        }

        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        #region OnAppLinkRequestReceived

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            //----------------------------------------------------------------------------------------------------
            // Verify the AppLink is for the configured web server
            //----------------------------------------------------------------------------------------------------
            // ReSharper disable once StringLiteralTypo
            var server = AppSettingsManager.Settings["AppSettings:Services:WebServer"];
            // Only the incoming link is lower-cased, and the comparison is ordinal, so the
            // WebServer setting must be stored in lower case for any link to match.
            if (!uri.ToString().ToLowerInvariant().StartsWith(server, StringComparison.Ordinal))
                return;


            //----------------------------------------------------------------------------------------------------
            // Process the AppLink (Checks for Auth etc.)
            //----------------------------------------------------------------------------------------------------
            AppLinkManager.Current.HandleExternalLink(uri);

            // Set the Last Received AppLink
            base.OnAppLinkRequestReceived(uri);
        }

        #endregion
        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        #region OnInitialized

        protected override async void OnInitialized()
        {
            // Handle When your app starts
            VersionTracking.Track();

            // The licence key is registered before InitializeComponent builds the app's XAML
            // resources.
            SyncfusionLicenseProvider.RegisterLicense(AppSettingsManager.Settings["AppSettings:Syncfusion:ApiKey"]);

            // Loads the resources and markup declared in App.xaml.
            InitializeComponent();

            //----------------------------------------------------------------------------------------------------
            // App Setup
            //----------------------------------------------------------------------------------------------------
            // Initialise Logging
            LoggingManager.Current.Initialise();

            //----------------------------------------------------------------------------------------------------
            // Change Default Page
            //----------------------------------------------------------------------------------------------------
            try
            {
                // The leading slash makes this an absolute Prism navigation, which replaces the
                // whole page stack with the entry page inside a NavigationPage.
                await NavigationHandler.NavigateToPageAsync(NavigationService, "/NavigationPage/AppEntryPointPage", null, false, true);
            }
            catch (Exception ex)
            {
                // Because OnInitialized is async void, an exception escaping here could not be
                // caught by any caller, so it is logged instead; logging was initialised earlier
                // in this method.
                LoggingManager.Current.SendError(ex);
            }
        }

        /// <summary>
        /// _cacheManager is null until RegisterTypes has run, and the null-conditional call skips
        /// the flush in that case.
        /// </summary>
        protected override void OnSleep()
        {
            // Flush the cache on clean up when the app enters a sleep state
            _cacheManager?.Flush();

            // Handle when your app sleeps
            base.OnSleep();
        }

        /// <summary>
        /// The base resume handling runs before the booking check.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // Handle when your app resumes
            if (BookingManager.HasLiveBooking)
            {
                // The timer is forced to update only when a booking is live, which keeps its state
                // current after time spent asleep.
                BookingManager.Current.ForceUpdateTimer();
            }
        }

        #endregion
        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------
        #region RegisterTypes

        private ICacheManager _cacheManager;

        /// <summary>
        /// Runs once while Prism builds the container; every instance registered here lives for the
        /// whole app session.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry container)
        {
            // Only the Live environment counts as production, so Uat, Release and Debug builds all
            // get console logging of REST calls.
            bool isProductionEnvironment;
            switch (AppSettingsManager.Settings.Environment)
            {
                case EnvironmentType.Live:
                    isProductionEnvironment = true;
                    break;

                case EnvironmentType.Uat:
                    isProductionEnvironment = false;
                    break;

                case EnvironmentType.Release:
                    isProductionEnvironment = false;
                    break;

                case EnvironmentType.Debug:
                    isProductionEnvironment = false;
                    break;

                default:
                    // An environment value outside the four cases stops registration entirely, so
                    // the app cannot start with an unknown environment.
                    throw new ArgumentOutOfRangeException();
            }

            // Setup the service clients for the app
            RestServiceFactory.EnableConsoleLogging = !isProductionEnvironment;

            //Create Cache
            var appCacheManager = new CacheManager(AppSettingsManager.Settings["AppSettings:Cache:Name"], Convert.ToInt32(
                AppSettingsManager.Settings["AppSettings:Cache:DefaultExpiry"]));
            // The cache is kept in the field as well, so that OnSleep can flush the same instance
            // the services use.
            _cacheManager = appCacheManager;
            // The cache is registered as a single shared instance, so every ICacheManager resolved
            // later gets this object.
            container.RegisterInstance(typeof(ICacheManager), appCacheManager);

            //Register Config
            ValdaDorServiceConfiguration configuration = new ValdaDorServiceConfiguration(
                AppSettingsManager.Settings["AppSettings:Services:WebServer"],
                AppSettingsManager.Settings["AppSettings:Services:OldMobileServer"],
                AppSettingsManager.Settings["AppSettings:Services:Google"]);
            // Registering the configuration instance lets any type resolve the same server
            // addresses without reading the settings again.
            container.RegisterInstance(typeof(ValdaDorServiceConfiguration), configuration);

            // Register ValdaDor Services
            AttachmentConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            // Each feature area gets the registry, the shared configuration and cache, and the
            // Prism Container, so its services share one cache and one set of server addresses.
            PushNotificationConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            ProfileConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            AuthConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            CartConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            ApprovalConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            TravelConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            PaymentConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            ExpenseConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            SearchAndMasterConfig.RegisterTypes(container, configuration, appCacheManager, Container);
            // This is the last group registered, and it receives the same configuration and cache
            // as every feature area above.
            GeneralAndMiscConfig.RegisterTypes(container, configuration, appCacheManager, Container);
        }

        #endregion
    }
}
