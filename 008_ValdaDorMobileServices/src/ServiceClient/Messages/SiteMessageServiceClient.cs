/*
 * Reads and updates site messages on the ValdaDor domain for one session. Instead of a bearer
 * token, both methods identify the session by sending its Guid in a Travel-UID header, and their
 * request paths come from CentralServiceConstants. Each call builds its own options and
 * RestServiceClient and disposes the client afterwards. Errors are rethrown through
 * CreateRequiredException.
 */
namespace ValdaDor.Mobile.Services.ServiceClient.Messages
{
    using Abstractions.ServiceClients;
    using Configuration;
    using Models.Messages;
    using Newtonsoft.Json;
    using Platform.Models.RestClient;
    using Shared.ServiceClient.Base;
    using Shared.ServiceClient.Rest;
    using Shared.ServiceClient.Rest.Options;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models.Settings;

    public class SiteMessageServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, ISiteMessageServiceClient
    {
        public SiteMessageServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        public async Task<List<SiteMessage>> GetSiteMessageList(Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    // This GET sends no payload, and the body must be a JSON array of messages to
                    // fit the list type below.
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetSiteMessages(), RestServiceClient.RequestMethod.GET);
                    
                    var response = JsonConvert.DeserializeObject<List<SiteMessage>>(rawResult);

                    return response;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Both messageId and markAsRead are handed to UpdateSiteMessage to build the path, so the
        /// PUT carries no body. The method returns true once the call completes and never returns
        /// false, because failures are thrown.
        /// </summary>
        public async Task<bool> MarkSiteMessageAsRead(Guid sessionUid, int messageId, bool markAsRead)
        {
            try
            {
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    await restClient.SendRequestAsync(CentralServiceConstants.UpdateSiteMessage(messageId, markAsRead), RestServiceClient.RequestMethod.PUT);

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
