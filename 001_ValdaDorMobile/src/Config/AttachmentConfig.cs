/*
 * Registers the attachment services with the container; setupViews is empty, so no pages are
 * added. setupServices takes the file manager already in the container and builds one attachment
 * service client. It builds a repository over the cache manager, that client and the file manager,
 * then registers the client and repository as single shared instances.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Repository.Repository.Attachments;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.Attachments;

namespace ValdaDor.Mobile.Config
{
    public static class AttachmentConfig
    {
        public static void RegisterTypes(IContainerRegistry registryContainer,
            ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }

        private static void setupViews(IContainerRegistry container)
        {
        }

        private static void setupServices(IContainerRegistry container, ValdaDorServiceConfiguration config,
            ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            // IFileManager is read from the container rather than passed in by the caller, so it
            // must already be registered when this method runs.
            var fileManager = containerProvider.Resolve<IFileManager>();
            var attachmentServiceClient = new AttachmentServiceClient(config);
            var attachmentRepo = new AttachmentRepository(cacheManager, attachmentServiceClient, fileManager);
            container.RegisterInstance(typeof(IAttachmentServiceClient), attachmentServiceClient);
            container.RegisterInstance(typeof(IAttachmentRepository), attachmentRepo);
        }
    }
}
