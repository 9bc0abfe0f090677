/*
 * Fetches dashboard data from the old mobile service: the list of synchronisation entries and the
 * dashboard statistics. Both methods send the request model as a JSON POST with the caller's
 * bearer token to a Dashboard path on OldMobileServiceDomain. Each uses a RestServiceClient
 * created and disposed per call and deserializes the raw text into the response type. A failure
 * anywhere in a call is rethrown through CreateRequiredException.
 */
namespace ValdaDor.Mobile.Services.ServiceClient.Home
{
    using Abstractions.ServiceClients;
    using Configuration;
    using Mobile.Models.Old.Models.Inbound.Login;
    using Mobile.Models.Old.Models.Inbound.Sync;
    using Mobile.Models.Old.Models.Outbound.Login;
    using Mobile.Models.Old.Models.Outbound.Sync;
    using Newtonsoft.Json;
    using Platform.Models.RestClient;
    using Shared.ServiceClient.Base;
    using Shared.ServiceClient.Rest;
    using Shared.ServiceClient.Rest.Options;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading.Tasks;

    public class HomeServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IHomeServiceClient
    {
        public HomeServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }
        
        /// <summary>
        /// The response must be a JSON array, since it is deserialized into a list. A JSON object
        /// at the top level makes Newtonsoft throw, and that exception is rethrown through
        /// CreateRequiredException.
        /// </summary>
        public async Task<List<SynchronisationListResponseModel>> CheckSync(string authToken, SynchronisationListRequestModel request)
        {
            try
            {
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.OldMobileServiceDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        BearerAuthToken = authToken
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    // Serialization uses Newtonsoft defaults, so the request model's property
                    // names are sent as declared unless the model carries its own attributes.
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);

                    var rawResult = await restClient.SendRequestAsync("Dashboard/Synchronisation_Lst", RestServiceClient.RequestMethod.POST, payload);

                    var tripData = JsonConvert.DeserializeObject<List<SynchronisationListResponseModel>>(rawResult);

                    return tripData;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Returns the single statistics model parsed from Dashboard_Sel. A JSON null body yields a
        /// null result rather than an exception.
        /// </summary>
        public async Task<DashboardStatisticsResponseModel> GetDashboardStatistics(string authToken, DashboardStatisticsRequestModel request)
        {
            try
            {
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.OldMobileServiceDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        BearerAuthToken = authToken
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);

                    var rawResult = await restClient.SendRequestAsync("Dashboard/Dashboard_Sel", RestServiceClient.RequestMethod.POST, payload);

                    var tripData = JsonConvert.DeserializeObject<DashboardStatisticsResponseModel>(rawResult);

                    return tripData;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
