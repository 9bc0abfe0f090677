/*
 * Wraps four payment-card calls to the ValdaDor REST service: reading the default settlement card,
 * listing cards, and adding a card or a temporary card. Each method builds fresh client options
 * whose base URL is ServiceConfiguration.ValdaDorDomain and whose header array holds a Travel-UID
 * header with the session Guid. It then opens a RestServiceClient in a using block, sends one
 * request to an address built by PaymentServiceConstants, and deserializes the text reply with
 * Newtonsoft.Json. No state is kept between calls, so the methods can run in any order. Any
 * exception inside a method is handed to CreateRequiredException, and what that returns is thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using static ValdaDor.Mobile.Services.Models.Settings.PaymentServiceConstants;

namespace ValdaDor.Mobile.Services.ServiceClient.Payment
{
    /// <summary>
    /// Header and RestServiceClient are written with full namespaces here, unlike the other
    /// clients, which import ValdaDor.Shared.ServiceClient.Rest.
    /// </summary>
    public class PaymentServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IPaymentServiceClient
    {
        /// <summary>
        /// Nothing is connected or cached here; each method builds and disposes its own REST client
        /// per call.
        /// </summary>
        public PaymentServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// Sends a GET with no body; the two flags reach the service only through the
        /// PaymentServiceConstants builder that makes the request address.
        /// </summary>
        public async Task<SettlementCard> GetDefaultSettlementCard(Guid sessionGuid, bool includeExpired, bool includeInactive)
        {
            try
            {
                // Options are rebuilt on every call. The Guid is sent in its default hyphenated
                // 36-character form, and HttpHandler is invoked again per request, so each client
                // gets whatever handler the factory delegate returns at that moment.
                var clientOptions = new ClientServiceOptions()
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                // Shared.ServiceClient.Rest resolves to ValdaDor.Shared.ServiceClient.Rest because
                // partial names are looked up through the enclosing ValdaDor namespace. The using
                // block disposes the client after the reply is read, and also when sending or
                // parsing throws.
                using (var restClient = new Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(PaymentServiceConstants.GetDefaultSettlementCard(includeExpired, includeInactive), Shared.ServiceClient.Rest.RestServiceClient.RequestMethod.Get);

                    // A null reply returns null to the caller instead of reaching
                    // JsonConvert.DeserializeObject, which throws ArgumentNullException for a null
                    // string.
                    if (rawResult == null) return null;

                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<SettlementCard>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                // The try covers option building, sending and parsing alike, so a failure at any
                // of these steps goes through the same wrapping.
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Posts the filter options as a JSON body and parses the reply as a JSON array of cards.
        /// </summary>
        public async Task<List<SettlementCard>> GetSettlementCardList(Guid sessionGuid, CardOptions options)
        {
            try
            {
                var clientOptions = new ClientServiceOptions()
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    // Newtonsoft default settings apply: properties are written under their
                    // declared names unless the model carries its own attributes, and a null
                    // options argument is sent as the JSON text null.
                    var serializedObject = Newtonsoft.Json.JsonConvert.SerializeObject(options);
                    var payload = new Shared.ServiceClient.Rest.RestServiceClient.StringPayload(serializedObject, "application/json", Encoding.UTF8);

                    var rawResult = await restClient.SendRequestAsync(PaymentServiceConstants.GetSettlementCardList(), Shared.ServiceClient.Rest.RestServiceClient.RequestMethod.Post, payload);

                    // A reply of [] gives an empty list and a reply of null gives a null list. A
                    // null reply string makes DeserializeObject throw ArgumentNullException, which
                    // then goes to CreateRequiredException.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SettlementCard>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Posts the secure card model as JSON and returns the card parsed from the reply.
        /// </summary>
        public async Task<SettlementCard> AddSettlementCard(Guid sessionGuid, SecureSettlementCard settlementCard)
        {
            try
            {
                var clientOptions = new ClientServiceOptions()
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var serializedObject = Newtonsoft.Json.JsonConvert.SerializeObject(settlementCard);
                    var payload = new Shared.ServiceClient.Rest.RestServiceClient.StringPayload(serializedObject, "application/json", Encoding.UTF8);

                    // AddSetlementCard is called unqualified through the using static import of
                    // PaymentServiceConstants, so it comes from the same class the other methods
                    // name explicitly.
                    var rawResult = await restClient.SendRequestAsync(AddSetlementCard(), Shared.ServiceClient.Rest.RestServiceClient.RequestMethod.Post, payload);

                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<SettlementCard>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Uses the same request shape as AddSettlementCard; at this level the only difference is
        /// the address builder called, which targets the temporary-card endpoint.
        /// </summary>
        public async Task<SettlementCard> AddTempSettlementCard(Guid sessionGuid, SecureSettlementCard settlementCard)
        {
            try
            {
                var clientOptions = new ClientServiceOptions()
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var serializedObject = Newtonsoft.Json.JsonConvert.SerializeObject(settlementCard);
                    var payload = new Shared.ServiceClient.Rest.RestServiceClient.StringPayload(serializedObject, "application/json", Encoding.UTF8);

                    var rawResult = await restClient.SendRequestAsync(PaymentServiceConstants.AddTempSettlementCard(), Shared.ServiceClient.Rest.RestServiceClient.RequestMethod.Post, payload);

                    // If the reply is the JSON text null, the method returns null rather than a
                    // card.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<SettlementCard>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
