/*
 * Generic over the attachment type; each call takes BaseModelContext data with an
 * ObservableCollection of attachments and returns an int primitive result.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Creates carts and adds or updates their items together with their attachments.
    /// </summary>
    public interface ICartRepository<TAttachmentType>
    {
        /// <summary>
        /// Takes separate cart and item contexts, so the cart is created together with its first
        /// item.
        /// </summary>
        Task<ResultPrimitive<int>> CreateNewCart(BaseModelContext cartContext, BaseModelContext itemContext, ObservableCollection<TAttachmentType> attachments);
        Task<ResultPrimitive<int>> AddCartItem(BaseModelContext context, ObservableCollection<TAttachmentType> attachments);
        Task<ResultPrimitive<int>> UpdateCartItem(BaseModelContext context, ObservableCollection<TAttachmentType> attachments);
    }
}
