/*
 * Sets up the approval feature in the Prism container. RegisterTypes first maps each approval page
 * to its view model for navigation. It then builds one approval service client from the service
 * configuration and wraps it in a repository that also uses the shared cache manager. Both objects
 * are registered as instances, so every later resolution of either interface returns those same
 * objects.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.ViewModels.Approvals;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Submit;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Tabs;
using ValdaDor.Mobile.Repository.Repository.Approvals;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.Approvals;
using ValdaDor.Mobile.Views.Approvals;
using ValdaDor.Mobile.Views.Approvals.Submit;
using ValdaDor.Mobile.Views.Approvals.Tabs;

namespace ValdaDor.Mobile.Config
{
    public static class ApprovalConfig
    {
        public static void RegisterTypes(IContainerRegistry registryContainer,
            ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }

        private static void setupViews(IContainerRegistry container)
        {
            // Prism uses each page's type name as its navigation key by default, so navigating by
            // that name creates the page with the paired view model bound to it.
            container.RegisterForNavigation<SubmitForApprovalPage, SubmitForApprovalViewModel>();
            container.RegisterForNavigation<ApprovalTabsPage, ApprovalTabsViewModel>();
            container.RegisterForNavigation<TravelApprovalTabPage, TravelApprovalTabViewModel>();
            container.RegisterForNavigation<NonTravelApprovalTabPage, NonTravelApprovalTabViewModel>();
            container.RegisterForNavigation<SuperApprovalTabPage, SuperApprovalTabViewModel>();
            container.RegisterForNavigation<ApprovalWebPage, ApprovalWebViewViewModel>();
        }

        private static void setupServices(IContainerRegistry container, ValdaDorServiceConfiguration config,
            ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            var approvalServiceClient = new ApprovalServiceClient(config);
            // The repository receives the same client instance that is registered below, so code
            // that resolves IApprovalServiceClient and the repository share one client.
            var approvalRepository = new ApprovalRepository(cacheManager, approvalServiceClient);
            container.RegisterInstance(typeof(IApprovalServiceClient), approvalServiceClient);
            container.RegisterInstance(typeof(IApprovalRepository), approvalRepository);
        }
    }
}
