/*
 * Registers the app shell, home, out-of-office, contact, feedback, image editor and web-view
 * pages, three picker dialogs, and the home, offline-sync and feedback services. RegisterTypes
 * runs views, then dialogs, then services. Only the services step reads from the container,
 * pulling the profile and push notification repositories, which must be registered before it runs.
 * Home and feedback each get one service client shared with their repository. Offline sync has no
 * client and is built from the cache manager and the push notification repository. All five
 * objects are registered as single instances.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Dialogs.Picker;
using ValdaDor.Mobile.Platform.ViewModels;
using ValdaDor.Mobile.Platform.ViewModels.AppCore;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Pickers;
using ValdaDor.Mobile.Platform.ViewModels.Feedback;
using ValdaDor.Mobile.Platform.ViewModels.General;
using ValdaDor.Mobile.Platform.ViewModels.OutOfOffice;
using ValdaDor.Mobile.Repository.Repository.Feedback;
using ValdaDor.Mobile.Repository.Repository.Home;
using ValdaDor.Mobile.Repository.Repository.Sync;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.Feedback;
using ValdaDor.Mobile.Services.ServiceClient.Home;
using ValdaDor.Mobile.Views;
using ValdaDor.Mobile.Views.AppCore;
using ValdaDor.Mobile.Views.Feedback;
using ValdaDor.Mobile.Views.General;
using ValdaDor.Mobile.Views.OutOfOffice;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Config
{
    public static class GeneralAndMiscConfig
    {
        public static void RegisterTypes(IContainerRegistry registryContainer,
            ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupDialogs(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }

        private static void setupDialogs(IContainerRegistry container)
        {
            // Dialogs are registered for Prism's dialog service rather than for page navigation.
            // The grouped picker reuses ValuePickerViewModel, so both value pickers are driven by
            // the same view model type.
            container.RegisterDialog<CalendarPickerDialog, CalendarPickerViewModel>();
            container.RegisterDialog<ValuePickerDialog, ValuePickerViewModel>();
            container.RegisterDialog<GroupedValuePickerDialog, ValuePickerViewModel>();
        }

        private static void setupViews(IContainerRegistry container)
        {
            // NavigationPage is registered without a view model, so navigation paths can wrap
            // other registered pages in it by name.
            container.RegisterForNavigation<NavigationPage>();
            container.RegisterForNavigation<AppEntryPointPage, AppEntryPointViewModel>();
            container.RegisterForNavigation<AppUpdatePage, AppUpdateViewModel>();
            container.RegisterForNavigation<HomePage, HomeViewModel>();
            container.RegisterForNavigation<AppMainPage, AppMainViewModel>();
            container.RegisterForNavigation<AppMenuPage, AppMenuViewModel>();
            container.RegisterForNavigation<ImageEditorPage, ImageEditorViewModel>();
            container.RegisterForNavigation<OutOfOfficePage, OutOfOfficeViewModel>();
            container.RegisterForNavigation<ContactUsPage, ContactUsViewModel>();
            container.RegisterForNavigation<UserFeedbackPage, UserFeedbackViewModel>();
            container.RegisterForNavigation<WebPageManager, WebViewManagerViewModel>();
        }

        private static void setupServices(IContainerRegistry container, ValdaDorServiceConfiguration config,
            ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            // Both repositories are looked up here and passed into new objects, so
            // IMyProfileRepository and IPushNotificationRepository must already be registered when
            // GeneralAndMiscConfig.RegisterTypes runs.
            var myProfileRepository = containerProvider.Resolve<IMyProfileRepository>();
            var pushNotificationRepository = containerProvider.Resolve<IPushNotificationRepository>();
            var homeServiceClient = new HomeServiceClient(config);
            var homeRepository = new HomeRepository(cacheManager, homeServiceClient, myProfileRepository);
            container.RegisterInstance(typeof(IHomeServiceClient), homeServiceClient);
            container.RegisterInstance(typeof(IHomeRepository), homeRepository);

            //Offline sync repo
            var synRepository = new OfflineSyncRepository(cacheManager, pushNotificationRepository);
            container.RegisterInstance(typeof(IOfflineSyncRepository), synRepository);

            // The feedback client and repository do not depend on the home or sync objects; they
            // need only the configuration and the cache manager.
            var feedbackServiceClient = new FeedbackServiceClient(config);
            var feedbackRepository = new FeedbackRepository(cacheManager, feedbackServiceClient);
            container.RegisterInstance(typeof(IFeedbackServiceClient), feedbackServiceClient);
            container.RegisterInstance(typeof(IFeedbackRepository), feedbackRepository);
        }
    }
}
