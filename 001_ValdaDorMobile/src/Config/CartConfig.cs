/*
 * Wires the cart services into the container; RegisterTypes only calls setupExpenseCarts, which
 * adds no pages. It creates a cart-company client and repository. It then creates a generic cart
 * client closed over ExpenseCart and a CartRepository closed over the attachment OCR, expense
 * cart, cart item and OCR detail types, which also takes the file manager from the container. All
 * four objects are registered as single instances.
 */
using Prism.Ioc;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Repository.Repository.Cart;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.ServiceClient.Cart;

namespace ValdaDor.Mobile.Config
{
    public static class CartConfig
    {
        public static void RegisterTypes(IContainerRegistry registryContainer,
            ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            setupExpenseCarts(registryContainer, config, cacheManager, containerProvider);
        }

        private static void setupExpenseCarts(IContainerRegistry registryContainer,
            ValdaDorServiceConfiguration config, ICacheManager cacheManager, IContainerProvider containerProvider)
        {
            //CartCompany service client
            var cartCompanyServiceClient = new CartCompanyServiceClient(config);
            var cartCompanyRepository = new CartCompanyRepository(cacheManager, cartCompanyServiceClient);
            registryContainer.RegisterInstance(typeof(ICartCompanyServiceClient), cartCompanyServiceClient);
            registryContainer.RegisterInstance(typeof(ICartCompanyRepository), cartCompanyRepository);

            //Expense Repository
            var fileManager = containerProvider.Resolve<IFileManager>();
            var expenseCartServiceClient =
                new CartServiceClient<ExpenseCart>(config);
            // The file manager resolved just above must already be registered when
            // CartConfig.RegisterTypes runs. The repository receives it together with the expense
            // cart client created on the previous line.
            var expenseCartRepository = new CartRepository<AttachmentOcr, ExpenseCart, ExpenseCartItem,
                FileAttachmentOcrDetail>(cacheManager, expenseCartServiceClient, fileManager);
            // The cart client is registered under its concrete generic type rather than an
            // interface, so consumers have to request CartServiceClient<ExpenseCart> to receive
            // it. The repository is exposed only as ICartRepository<AttachmentOcr>.
            registryContainer.RegisterInstance(typeof(CartServiceClient<ExpenseCart>), expenseCartServiceClient);
            registryContainer.RegisterInstance(typeof(ICartRepository<AttachmentOcr>), expenseCartRepository);
        }
    }
}
