/*
 * Sends cart requests of a caller-chosen type TCartType to the service: one creates a cart, and
 * two add or update items in it. Each method serializes the request with Json.NET into a UTF-8
 * JSON body and attaches the session Guid as a Travel-UID header. It then sends the body to an
 * endpoint path from CartServiceConstants on ServiceConfiguration.ValdaDorDomain and deserializes
 * the reply into a CartResponse. Create and add use POST, while update uses PUT. A fresh
 * RestServiceClient is made and disposed on every call, so concurrent calls share only the
 * injected configuration.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Mobile.Services.ServiceClient.Cart
{
    /// <summary>
    /// TCartType has no constraint, so any type Json.NET can serialize is accepted, and that one
    /// type shapes the body of all three calls.
    /// </summary>
    public class CartServiceClient<TCartType> :
        ServiceClientBase<ValdaDorServiceConfiguration>,
        ICartServiceClient<TCartType>
    {
        public CartServiceClient(ValdaDorServiceConfiguration
            serviceConfiguration) : base(serviceConfiguration)
        {
        }

        public async Task<CartResponse> CreateNewCart(TCartType request,Guid sessionUid)
        {
            try
            {
                // The options are built fresh on every call from the configured domain and the
                // given sessionUid, so each request can carry a different session without a new
                // client class instance.
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID",sessionUid.ToString()),
                        },
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                // The using block disposes the client once the reply has been read, and also when
                // sending or deserializing throws.
                using (var restClient = new RestServiceClient(options))
                {
                    // Json.NET's default rules apply, so the field names in the JSON follow the
                    // members of TCartType unless attributes on that type say otherwise.
                    var data = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(
                        CartServiceConstants.CreateExpenseCart(),
                        RestServiceClient.RequestMethod.POST,data);

                    // The reply is not checked. A body that deserializes to null gives a null
                    // CartResponse, which is returned to the caller as is.
                    var response = JsonConvert.DeserializeObject<CartResponse>(rawResult);

                    return response;
                }
            }
            catch (Exception e)
            {
                // Failures while building the options, sending or deserializing all end here and
                // are rethrown as the exception CreateRequiredException builds from them.
                throw CreateRequiredException(e);
            }
        }

        public async Task<CartResponse> AddCartItem(TCartType request,Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID",sessionUid.ToString()),
                        },
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var data = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);
                    // This call uses the same verb and body encoding as CreateNewCart. Only the
                    // endpoint path differs.
                    var rawResult = await restClient.SendRequestAsync(CartServiceConstants.AddExpenseCartItem(),
                        RestServiceClient.RequestMethod.POST, data);
                    var response = JsonConvert.DeserializeObject<CartResponse>(rawResult);

                    return response;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        public async Task<CartResponse> UpdateCartItem(TCartType request, Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID",sessionUid.ToString()),
                        },
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var data = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);
                    // Update is the only call here that uses PUT. Its body is encoded the same way
                    // as in the two POST calls.
                    var rawResult = await restClient.SendRequestAsync(CartServiceConstants.UpdateExpenseCartItem(),
                        RestServiceClient.RequestMethod.PUT, data);

                    var response = JsonConvert.DeserializeObject<CartResponse>(rawResult);

                    return response;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
