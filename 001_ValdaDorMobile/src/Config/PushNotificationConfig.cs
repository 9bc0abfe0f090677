/*
 * Registers the notification screens, a confirmation dialog and the push-notification data layer
 * with the Prism container. RegisterTypes runs the three setup steps in turn; the service step
 * builds one client from the configuration and one repository over the shared cache and that
 * client, then registers both objects as instances.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Dialogs.PushNotifications;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.PushNotifications;
using ValdaDor.Mobile.Platform.ViewModels.Notifications;
using ValdaDor.Mobile.Repository.Repository.PushNotifications;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.PushNotifications;
using ValdaDor.Mobile.Views.Notification;

namespace ValdaDor.Mobile.Config
{
    public static class PushNotificationConfig
    {
        /// <summary>
        /// The container provider is not passed on, so nothing here depends on what other config
        /// classes registered first.
        /// </summary>
        public static void RegisterTypes(IContainerRegistry registryContainer, ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupDialogs(registryContainer);
            setupServices(registryContainer, config, cacheManager);
        }
        private static void setupViews(IContainerRegistry container)
        {
            container.RegisterForNavigation<NotificationGroupPage, NotificationGroupedViewModel>();
            container.RegisterForNavigation<NotificationDetailListPage, NotificationDetailListViewModel>();
        }

        /// <summary>
        /// Dialogs are registered apart from pages because Prism shows them through its dialog
        /// service rather than page navigation.
        /// </summary>
        private static void setupDialogs(IContainerRegistry container)
        {
            container.RegisterDialog<PushNotificationConfirmationDialog, PushNotificationConfirmationViewModel>();
        }

        /// <summary>
        /// Both registrations hold the exact objects created here, so every resolve of either
        /// interface returns them.
        /// </summary>
        private static void setupServices(IContainerRegistry registryContainer, ValdaDorServiceConfiguration config, ICacheManager cacheManager)
        {
            var pushNotificationServiceClient = new PushNotificationServiceClient(config);
            var pushNotificationRepository = new PushNotificationRepository(cacheManager, pushNotificationServiceClient);
            registryContainer.RegisterInstance(typeof(IPushNotificationServiceClient), pushNotificationServiceClient);
            registryContainer.RegisterInstance(typeof(IPushNotificationRepository), pushNotificationRepository);
        }
    }
}
