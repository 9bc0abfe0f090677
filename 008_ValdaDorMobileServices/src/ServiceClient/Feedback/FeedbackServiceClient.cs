/*
 * Sends feedback reads and writes to the old mobile service as HTTP POST requests with JSON
 * bodies. Each of the three methods builds fresh client options from the shared service
 * configuration and the caller's bearer token. It then opens a RestServiceClient for one request
 * and disposes it, so no client state is kept between calls. The read deserializes the raw
 * response string into a response model. The writes ignore the body and report success only by
 * returning without an exception. Any exception, including one from serialization, goes to
 * CreateRequiredException, and its result is thrown.
 */
namespace ValdaDor.Mobile.Services.ServiceClient.Feedback
{
    using Abstractions.ServiceClients;
    using Configuration;
    using Mobile.Models.Old.Models.Inbound.Feedback;
    using Mobile.Models.Old.Models.Outbound.Feedback;
    using Newtonsoft.Json;
    using Platform.Models.RestClient;
    using Shared.ServiceClient.Base;
    using Shared.ServiceClient.Rest;
    using Shared.ServiceClient.Rest.Options;
    using System;
    using System.Text;
    using System.Threading.Tasks;

    public class FeedbackServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IFeedbackServiceClient
    {
        public FeedbackServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// Serializes the request with Newtonsoft defaults and posts it to the Feedback_Sel path
        /// relative to OldMobileServiceDomain. A JSON body of null deserializes to a null model,
        /// which is returned as is.
        /// </summary>
        public async Task<FeedbackSelectResponseModel> GetFeedbackRequestDetails(string authToken, FeedbackSelectRequestModel request)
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

                // The using block disposes the client after the awaited request finishes, whether
                // it returns or throws, so each call gets its own client.
                using (var restClient = new RestServiceClient(options))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);

                    var rawResult = await restClient.SendRequestAsync("Feedback/Feedback_Sel", RestServiceClient.RequestMethod.POST, payload);

                    var tripData = JsonConvert.DeserializeObject<FeedbackSelectResponseModel>(rawResult);

                    return tripData;
                }
            }
            catch (Exception e)
            {
                // Callers receive the exception that CreateRequiredException returns for e, not
                // necessarily e itself.
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Returns true once the POST to Feedback_Upd completes and discards the response body.
        /// Failures leave only as the thrown exception, so false is never returned.
        /// </summary>
        public async Task<bool> SubmitFeedbackRequest(string authToken, FeedbackUpdateRequestModel request)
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

                    await restClient.SendRequestAsync("Feedback/Feedback_Upd", RestServiceClient.RequestMethod.POST, payload);

                    return true;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Follows the same pattern as SubmitFeedbackRequest, but posts a
        /// UserFeedbackUpdateRequestModel to UserProfile/UserRating_Ins, a path outside the
        /// Feedback route.
        /// </summary>
        public async Task<bool> SubmitNewUserFeedback(string authToken, UserFeedbackUpdateRequestModel request)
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

                    await restClient.SendRequestAsync("UserProfile/UserRating_Ins", RestServiceClient.RequestMethod.POST, payload);

                    return true;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
