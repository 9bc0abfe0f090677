/*
 * Registers the expense summary, detail, claim, new-claim and receipt screens for navigation, then
 * builds the expense service client and repository. The repository is built from the shared cache
 * manager, its own client and the attachment repository already in the container. Attachment
 * registration therefore has to happen first, for example through AttachmentConfig.RegisterTypes.
 * Both new objects are registered as instances and handed out unchanged on every resolution.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Detail;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using ValdaDor.Mobile.Repository.Repository.Expense;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.Expense;
using ValdaDor.Mobile.Views.ExpenseClaims.Claims;
using ValdaDor.Mobile.Views.ExpenseClaims.Detail;
using ValdaDor.Mobile.Views.ExpenseClaims.NewClaim;
using ValdaDor.Mobile.Views.ExpenseClaims.Receipts;
using ValdaDor.Mobile.Views.ExpenseClaims.Summary;


namespace ValdaDor.Mobile.Config
{
    public static class ExpenseConfig
    {
        public static void RegisterTypes(IContainerRegistry registryContainer,
            ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupViews(registryContainer);
            setupServices(registryContainer, config, cacheManager, containerProvider);
        }

        private static void setupViews(IContainerRegistry container)
        {
            //Expense Summary
            container.RegisterForNavigation<ExpenseMenuPage, ExpenseMenuViewModel>();
            // Pages are grouped by area. Each page type name becomes its navigation key, and the
            // paired view model is created and bound when that page is navigated to.
            container.RegisterForNavigation<ExpenseMenuListPage, ExpenseMenuListViewModel>();

            //Expense Detail
            container.RegisterForNavigation<ClaimDetailOverviewPage, ClaimDetailOverviewViewModel>();

            //Expense Claim 
            container.RegisterForNavigation<ExpenseClaimPage,ExpenseClaimViewModel>();

            //Expense New Claim
            container.RegisterForNavigation<NewExpenseClaimPage, NewExpenseClaimViewModel>();
            container.RegisterForNavigation<ClaimTypeSelectorPage, ClaimTypeSelectorViewModel>();

            //Expense Receipts
            container.RegisterForNavigation<MyReceiptsListPage,MyReceiptsListViewModel>();
            container.RegisterForNavigation<ReceiptDetailPage,ReceiptDetailViewModel>();

        }

        private static void setupServices(IContainerRegistry registryContainer, ValdaDorServiceConfiguration config,
            ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            //Expense Repository
            var attachmentRepo =
                containerProvider.Resolve<IAttachmentRepository>();
         
            // IAttachmentRepository is only read from the container here, never created, so it
            // must already be registered before ExpenseConfig.RegisterTypes runs.
            var expenseServiceClient = new ExpenseServiceClient(config);
            // When that registration is the instance added by AttachmentConfig, the expense
            // repository holds the same attachment repository object as every other consumer of
            // IAttachmentRepository.
            var expenseRepository = new ExpenseRepository(cacheManager, expenseServiceClient, attachmentRepo);
            registryContainer.RegisterInstance(typeof(IExpenseServiceClient), expenseServiceClient);
            registryContainer.RegisterInstance(typeof(IExpenseRepository), expenseRepository);

        }
    }
}
