/*
 * Registers the search and master-data layer with the Prism container; no screens are registered.
 * For each of four search areas, setupServices builds a service client from the configuration and
 * a repository over the shared cache manager and that client, then registers both objects as
 * instances, so each interface resolves to the single object made here. The picker value
 * repository differs: it is built from the cache manager alone, with no service client.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Repository.Repository.General;
using ValdaDor.Mobile.Repository.Repository.Search;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.Search;

namespace ValdaDor.Mobile.Config
{
    public static class SearchAndMasterConfig
    {
        public static void RegisterTypes(IContainerRegistry registryContainer, ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }
        /// <summary>
        /// Registers no pages, so this class adds no navigation targets.
        /// </summary>
        private static void setupViews(IContainerRegistry container)
        {

        }

        /// <summary>
        /// Each client and repository pair stands alone, so the blocks below can be reordered
        /// without changing what ends up registered.
        /// </summary>
        private static void setupServices(IContainerRegistry container, ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            var searchMasterServiceClient = new SearchMasterServiceClient(config);
            var searchMasterRepository = new SearchMasterRepository(cacheManager, searchMasterServiceClient);
            container.RegisterInstance(typeof(ISearchMasterServiceClient), searchMasterServiceClient);
            container.RegisterInstance(typeof(ISearchMasterRepository), searchMasterRepository);

            var searchUserServiceClient = new SearchUserServiceClient(config);
            var searchUserRepository = new SearchUserRepository(cacheManager, searchUserServiceClient);
            container.RegisterInstance(typeof(ISearchUserServiceClient), searchUserServiceClient);
            container.RegisterInstance(typeof(ISearchUserRepository), searchUserRepository);

            var searchCompanyServiceClient = new SearchCompanyServiceClient(config);
            var searchCompanyRepository = new SearchCompanyRepository(cacheManager, searchCompanyServiceClient);
            container.RegisterInstance(typeof(ISearchCompanyServiceClient), searchCompanyServiceClient);
            container.RegisterInstance(typeof(ISearchCompanyRepository), searchCompanyRepository);

            // The user-company pair has its own client and repository interfaces, separate from
            // the user and company pairs above.
            var searchUserCompanyServiceClient = new SearchUserCompanyServiceClient(config);
            var searchUserCompanyRepository = new SearchUserCompanyRepository(cacheManager, searchUserCompanyServiceClient);
            container.RegisterInstance(typeof(ISearchUserCompanyServiceClient), searchUserCompanyServiceClient);
            container.RegisterInstance(typeof(ISearchUserCompanyRepository), searchUserCompanyRepository);

            // Built over the cache manager only, with no service client created or registered
            // beside it.
            var pickerValueRepository = new PickerValueRepository(cacheManager);
            container.RegisterInstance(typeof(IPickerValueRepository), pickerValueRepository);

        }
    }
}
