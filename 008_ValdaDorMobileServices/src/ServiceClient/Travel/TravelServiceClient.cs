/*
 * Wraps the travel back end for the mobile app: traveller and cabin search, airport lists,
 * travel-session creation and policy application. Every public method follows the same path. It
 * builds fresh ClientServiceOptions, opens a RestServiceClient for that single request, sends it,
 * deserializes the text reply with Newtonsoft.Json and then disposes the client. Nothing is kept
 * between calls apart from the configuration held by the base class and the static
 * RestServiceFactory settings, so the methods have no required call order. Failures from sending
 * or parsing are routed through CreateRequiredException from the base class.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Air;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Services.Models.Policy;
using ValdaDor.Mobile.Services.Models.Travel.Session;
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Services.ServiceClient.Travel
{
    /// <summary>
    /// Each method sends one request to the ValdaDorDomain base address with the session header and
    /// maps the JSON reply to the return type.
    /// </summary>
    public class TravelServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, ITravelServiceClient
	{
        /// <summary>
        /// The configuration is handed to the base class, and each method reads
        /// ServiceConfiguration.ValdaDorDomain when it runs rather than caching a host here.
        /// </summary>
        public TravelServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// Sends a GET to the URL built by TravelServiceConstants.SearchTravellers from
        /// searchValue; a reply body of JSON null gives a null list rather than an empty one, so
        /// callers should check for null.
        /// </summary>
        public async Task<List<ValdaDor.Mobile.Services.Models.Shared.Traveller>> SearchTravellers(Guid sessionUid, string searchValue)
        {
            try
            {
                // A new options object per call keeps one session's header and handler from
                // carrying over into another session's request.
                ClientServiceOptions clientOptions = new ClientServiceOptions();
                clientOptions.BaseUrl = ServiceConfiguration.ValdaDorDomain;
                // The session Guid goes into the Travel-UID header in its default ToString form,
                // 32 hex digits in hyphenated groups, which ties the request to the caller's
                // session.
                clientOptions.AuthOptions = new ClientAuthOptions()
                {

                    Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                };
                // Both the handler and the logging switch come from RestServiceFactory, so
                // changing them there affects every method in this class at once.
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                // The using block disposes the client only after the reply has been read and
                // parsed; returning from inside it is fine because data is already a complete
                // object.
                using (RestServiceClient restClient = new RestServiceClient(clientOptions))
                {
                    // The await sits inside the try, so any exception thrown by SendRequestAsync
                    // reaches the catch below.
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.SearchTravellers(searchValue), RestServiceClient.RequestMethod.GET);
                    // Malformed or mismatched JSON throws here and is caught by the same handler,
                    // so a parse error and a transport error both end up in
                    // CreateRequiredException.
                    var data = JsonConvert.DeserializeObject<List<ValdaDor.Mobile.Services.Models.Shared.Traveller>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                // The caught exception is passed to CreateRequiredException and the exception it
                // returns is thrown in place of e; every method in this class ends its catch this
                // way.
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Same flow as SearchTravellers, but the URL comes from
        /// TravelServiceConstants.SearchCabins and the reply is read as Cabin models from the air
        /// cart namespace.
        /// </summary>
        public async Task<List<Cabin>> GetCabins(Guid sessionUid, string searchValue)
        {
            try
            {
                ClientServiceOptions clientOptions = new ClientServiceOptions();
                clientOptions.BaseUrl = ServiceConfiguration.ValdaDorDomain;
                clientOptions.AuthOptions = new ClientAuthOptions()
                {

                    Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (RestServiceClient restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.SearchCabins(searchValue), RestServiceClient.RequestMethod.GET);
                    var data = JsonConvert.DeserializeObject<List<ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Cabin>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Takes no search text; the whole airport list arrives in one reply and is built in memory
        /// as a single List.
        /// </summary>
        public async Task<List<MasterLocation>> GetAllAirports(Guid sessionUid)
        {
            try
            {
                ClientServiceOptions clientOptions = new ClientServiceOptions();
                clientOptions.BaseUrl = ServiceConfiguration.ValdaDorDomain;
                clientOptions.AuthOptions = new ClientAuthOptions()
                {

                    Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (RestServiceClient restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.AllAirports(), RestServiceClient.RequestMethod.GET);
                    var data = JsonConvert.DeserializeObject< List<ValdaDor.Mobile.Services.Models.Master.MasterLocation>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Same request shape as GetAllAirports; only the URL builder differs, so the server
        /// decides which airports are returned as defaults.
        /// </summary>
        public async Task<List<MasterLocation>> GetDefaultAirports(Guid sessionUid)
        {
            try
            {
                ClientServiceOptions clientOptions = new ClientServiceOptions();
                clientOptions.BaseUrl = ServiceConfiguration.ValdaDorDomain;
                clientOptions.AuthOptions = new ClientAuthOptions()
                {

                    Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (RestServiceClient restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.DefaultAirports(), RestServiceClient.RequestMethod.GET);
                    var data = JsonConvert.DeserializeObject<List<ValdaDor.Mobile.Services.Models.Master.MasterLocation>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// searchValue reaches the server only through TravelServiceConstants.SearchAirports, so
        /// any escaping of the query text happens there, not in this method.
        /// </summary>
        public async Task<List<MasterLocation>> SearchAirports(Guid sessionUid, string searchValue)
        {
            try
            {
                ClientServiceOptions clientOptions = new ClientServiceOptions();
                clientOptions.BaseUrl = ServiceConfiguration.ValdaDorDomain;
                clientOptions.AuthOptions = new ClientAuthOptions()
                {

                    Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (RestServiceClient restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.SearchAirports(searchValue), RestServiceClient.RequestMethod.GET);
                    var data = JsonConvert.DeserializeObject<List<ValdaDor.Mobile.Services.Models.Master.MasterLocation>>(rawResult);
                    return data; 
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Returns the RequestOutcome wrapper rather than a bare model, so the caller has to take
        /// the TravelSession out of it; a reply that deserializes is returned as-is without further
        /// checks here.
        /// </summary>
        public async Task<RequestOutcome<TravelSession>> CreateNewTravelSession(Guid sessionUid)
        {
            try
            {
                ClientServiceOptions clientOptions = new ClientServiceOptions();
                clientOptions.BaseUrl = ServiceConfiguration.ValdaDorDomain;
                clientOptions.AuthOptions = new ClientAuthOptions()
                {

                    Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (RestServiceClient restClient = new RestServiceClient(clientOptions))
                {
                    // Sent as a GET with no body; the session being created is identified only by
                    // the Travel-UID header and the URL.
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.NewTravelSession(), RestServiceClient.RequestMethod.GET);
                    var data = JsonConvert.DeserializeObject<RequestOutcome<TravelSession>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }

        }

        /// <summary>
        /// This is the only method that sends a body: businessUnitId goes into the URL via
        /// TravelServiceConstants.ApplyPolicy and the travellers go as JSON.
        /// </summary>
        public async Task<RequestOutcome<PolicyGroup>> ApplyPolicy(Guid sessionUid, int businessUnitId, List<ValdaDor.Mobile.Services.Models.Shared.Traveller> travellers)
        {
            try
            {
                ClientServiceOptions clientOptions = new ClientServiceOptions();
                clientOptions.BaseUrl = ServiceConfiguration.ValdaDorDomain;
                clientOptions.AuthOptions = new ClientAuthOptions()
                {
                    Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (RestServiceClient restClient = new RestServiceClient(clientOptions))
                {
                    // Serialized with default Newtonsoft settings, so an empty list is sent as []
                    // and a null list as null; the body is marked application/json and encoded as
                    // UTF-8.
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(travellers), "application/json", System.Text.Encoding.UTF8);
                    // Uses PUT with the payload, and the reply is read as a RequestOutcome
                    // wrapping a PolicyGroup.
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.ApplyPolicy(businessUnitId), RestServiceClient.RequestMethod.PUT, payload);
                    var data = JsonConvert.DeserializeObject<RequestOutcome<PolicyGroup>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                // Serialization of the travellers runs inside the try, so failures there are also
                // passed through CreateRequiredException.
                throw CreateRequiredException(e);
            }
        }
    }
}
