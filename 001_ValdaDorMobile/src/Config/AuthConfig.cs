/*
 * Registers the sign-in, password, registration, one-time-code and site-message screens for
 * navigation. It then creates the authentication and site-message clients and repositories. Each
 * repository is built over the shared cache manager and its own client. All four objects are
 * registered as instances, so resolving any of these interfaces later yields these exact objects.
 * The auth repository also depends on a push notification repository that must already be in the
 * container.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using ValdaDor.Mobile.Repository.Repository.Auth;
using ValdaDor.Mobile.Repository.Repository.SiteMessage;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.Auth;
using ValdaDor.Mobile.Services.ServiceClient.Messages;
using ValdaDor.Mobile.Views.Auth;

namespace ValdaDor.Mobile.Config
{
    public static class AuthConfig
    {
        public static void RegisterTypes(IContainerRegistry registryContainer,
            ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }

        private static void setupViews(IContainerRegistry container)
        {
            // Each pair binds a page to its view model, and the page type name becomes the key
            // used when navigating to it.
            container.RegisterForNavigation<LoginPage, LoginViewModel>();
            container.RegisterForNavigation<LoginAsPage, LoginAsViewModel>();
            container.RegisterForNavigation<ForgotPasswordPage, ForgotPasswordViewModel>();
            container.RegisterForNavigation<RegisterPage, RegisterViewModel>();
            container.RegisterForNavigation<ResetPasswordPage, ResetPasswordViewModel>();
            container.RegisterForNavigation<RegisterPage, RegisterViewModel>();
            container.RegisterForNavigation<OtpScreenPage, OtpScreenViewModel>();
            container.RegisterForNavigation<SiteMessagePage, SiteMessageViewModel>();
        }

        private static void setupServices(IContainerRegistry registryContainer, ValdaDorServiceConfiguration config,
            ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            // IPushNotificationRepository is resolved here rather than created, so it has to be
            // registered before AuthConfig.RegisterTypes runs.
            var pushNotificationRepository = containerProvider.Resolve<IPushNotificationRepository>();
            var authServiceClient = new AuthServiceClient(config);
            var authRepository = new AuthRepository(cacheManager, authServiceClient, pushNotificationRepository);
            registryContainer.RegisterInstance(typeof(IAuthServiceClient), authServiceClient);
            registryContainer.RegisterInstance(typeof(IAuthRepository), authRepository);
            // The site-message client and repository do not depend on the auth objects above; they
            // share only the configuration and the cache manager.
            var siteMessageServiceClient = new SiteMessageServiceClient(config);
            var siteMessageRepository = new SiteMessageRepository(cacheManager, siteMessageServiceClient);
            registryContainer.RegisterInstance(typeof(ISiteMessageServiceClient), siteMessageServiceClient);
            registryContainer.RegisterInstance(typeof(ISiteMessageRepository), siteMessageRepository);
        }
    }
}
