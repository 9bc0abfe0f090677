/*
 * Registers the payment service client and repository; setupViews is empty, so no payment pages
 * are added. setupServices builds one client from the configuration and wraps it, with the shared
 * cache manager, in a repository. It registers both as instances returned on every resolution. The
 * class itself is not static, but RegisterTypes is, so no instance is needed to call it.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Repository.Repository.Payment;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.Payment;

namespace ValdaDor.Mobile.Config
{
    public class PaymentConfig
    {
        public static void RegisterTypes(IContainerRegistry registryContainer,
           ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }

        #region Setup Methods

        private static void setupViews(IContainerRegistry container)
        {

        }

        private static void setupServices(IContainerRegistry container, ValdaDorServiceConfiguration config,
            ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            // The variable is typed as the interface, which matches the key the client is
            // registered under below.
            IPaymentServiceClient paymentServiceClient = new PaymentServiceClient(config);
            var paymentRepo = new PaymentRepository(cacheManager, paymentServiceClient);
            container.RegisterInstance(typeof(IPaymentServiceClient), paymentServiceClient);
            container.RegisterInstance(typeof(IPaymentRepository), paymentRepo);
        }

        #endregion
    }
}
