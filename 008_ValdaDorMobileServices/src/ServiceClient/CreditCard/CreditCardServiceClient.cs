/*
 * Reads and changes cards through the user-card endpoints that CentralServiceConstants builds on
 * ServiceConfiguration.ValdaDorDomain. Each call builds ClientServiceOptions with the session Guid
 * in a Travel-UID header and sends one request through a RestServiceClient that is disposed
 * afterwards. It then converts the raw reply into a list, a single card or an integer. Listing
 * turns a null reply into an empty list, while adding and status changes return whatever the reply
 * parses to. All exceptions pass through CreateRequiredException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.CreditCard;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Mobile.Services.ServiceClient.CreditCard
{
    public class CreditCardServiceClient :
        ServiceClientBase<ValdaDorServiceConfiguration>,
        ICreditCardServiceClient
    {
        public CreditCardServiceClient(ValdaDorServiceConfiguration
            serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// activeOnly goes into the path builder rather than being applied here, so the list the
        /// service returns is passed on without further filtering.
        /// </summary>
        public async Task<List<Models.CreditCard.CreditCard>> GetCardList(Guid sessionUid, bool activeOnly)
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
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.GetUserCards(activeOnly),
                        RestServiceClient.RequestMethod.GET);

                    var data = JsonConvert.DeserializeObject<List<Models.CreditCard.CreditCard>>(rawResult);
                    // A reply that deserializes to null, such as the JSON text null, becomes an
                    // empty list, so callers can enumerate the result without a null check. A
                    // reply that is not a JSON array still throws and is wrapped below.
                    return data ?? new List<Models.CreditCard.CreditCard>();
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// The whole card is sent as JSON, and the card parsed from the reply is returned rather
        /// than newCard. Any fields the service fills in therefore appear only on the returned
        /// object.
        /// </summary>
        public async Task<Models.CreditCard.CreditCard> AddNewCard(Guid sessionUid, Models.CreditCard.CreditCard newCard)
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
                    var data = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(newCard), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.AddUserCard(),
                        RestServiceClient.RequestMethod.POST, data);

                    // Unlike GetCardList, there is no null guard here, so a reply of null gives a
                    // null card.
                    var dataObject = JsonConvert.DeserializeObject<Models.CreditCard.CreditCard>(rawResult);
                    return dataObject;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// SetUserCardStatus puts both cardId and status into the path, and the PUT carries no
        /// body.
        /// </summary>
        public async Task<int> SetCardStatus(Guid sessionUid, Guid cardId, bool status)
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
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.SetUserCardStatus(cardId, status),
                        RestServiceClient.RequestMethod.PUT);

                    // The reply text must be a plain integer such as 42, and surrounding
                    // whitespace is accepted. A quoted number like "42", an empty body or any
                    // other text makes int.Parse throw, and the catch below wraps that exception.
                    var newId = int.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                // Parse failures take the same path as failed requests, so callers get whatever
                // CreateRequiredException builds in both cases.
                throw CreateRequiredException(e);
            }
        }
    }
}
