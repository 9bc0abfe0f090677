using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Cart.Response;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls that create carts of type TCartType and add or update their items.
    /// </summary>
    public interface ICartServiceClient<TCartType>
    {
        Task<CartResponse> CreateNewCart(TCartType request, Guid sessionUid);
        Task<CartResponse> AddCartItem(TCartType request, Guid sessionUid);
        Task<CartResponse> UpdateCartItem(TCartType request, Guid sessionUid);
    }
}
