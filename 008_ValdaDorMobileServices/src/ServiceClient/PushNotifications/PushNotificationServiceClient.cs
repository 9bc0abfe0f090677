/*
 * Talks to the ValdaDor notification service for one user session: registering a device for push,
 * deregistering a push token, listing messages and marking messages as read. Each method builds
 * its own client options, with ServiceConfiguration.ValdaDorDomain as base URL and the session
 * Guid in a Travel-UID header. It then opens a RestServiceClient in a using block for a single
 * request and turns the text reply into the return type. Registration and mark-as-read parse their
 * replies with TryParse, so an unexpected reply gives a default value instead of an exception.
 * Calls share no state, and any exception inside a method is handed to CreateRequiredException,
 * whose result is thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.PushNotifications;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Mobile.Services.ServiceClient.PushNotifications
{
    public class PushNotificationServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IPushNotificationServiceClient
    {
        public PushNotificationServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// Posts the device as JSON and returns the id the service sends back as plain text.
        /// </summary>
        public async Task<int> RegisterForPushNotifications(Guid sessionUid, UserDevice request)
        {
            try
            {
                // Options are rebuilt per call and HttpHandler is invoked each time, so every
                // request gets whatever handler the factory delegate returns then.
                var clientOptions = new ClientServiceOptions()
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new Header[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                // The client lives only for this one request and is disposed when the block exits,
                // including on exceptions.
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var serializedObject = Newtonsoft.Json.JsonConvert.SerializeObject(request);
                    // The body is JSON text in UTF-8; a null request serializes to the text null
                    // and is still sent.
                    var payload = new RestServiceClient.StringPayload(serializedObject, "application/json", Encoding.UTF8);
                    var rawString = await restClient.SendRequestAsync(NotificationServiceConstants.RegisterForPushNotifications(), RestServiceClient.RequestMethod.Post, payload);
                    // The TryParse result is not checked. A reply of " 42 " gives 42, while null,
                    // an empty string or a quoted "\"42\"" leaves id at 0, so the caller receives
                    // 0.
                    int.TryParse(rawString, out var id);

                    return id;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Sends a body-less POST whose address is built from the push token. The reply text is
        /// discarded, so only a thrown error reaches the caller.
        /// </summary>
        public async Task DeregisterFromPushNotifications(Guid sessionUid, string pushToken)
        {
            try
            {
                var clientOptions = new ClientServiceOptions()
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new Header[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(clientOptions))
                {
                    await restClient.SendRequestAsync(NotificationServiceConstants.DeregisterFromPushNotifications(pushToken), RestServiceClient.RequestMethod.Post);
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Fetches the session's messages with a GET and parses the reply as a JSON array. A reply
        /// of the literal null yields a null list, and a null reply string makes DeserializeObject
        /// throw, which is then wrapped.
        /// </summary>
        public async Task<List<PushNotification>> GetMessageList(Guid sessionUid)
        {
            try
            {
                var clientOptions = new ClientServiceOptions()
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new Header[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(NotificationServiceConstants.GetPushNotificationList(), RestServiceClient.RequestMethod.Get);
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PushNotification>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Posts the ids as a JSON array; ids 3 and 7 become [3,7], and an empty list becomes [].
        /// </summary>
        public async Task<bool> UpdateNotificationStatus(Guid sessionUid, List<int> pushIds)
        {
            try
            {
                var clientOptions = new ClientServiceOptions()
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new Header[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var serializedObject = Newtonsoft.Json.JsonConvert.SerializeObject(pushIds);
                    var payload = new RestServiceClient.StringPayload(serializedObject, "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(NotificationServiceConstants.PushNotificationMarkAsRead(), RestServiceClient.RequestMethod.Post, payload);
                    // bool.TryParse accepts true or false in any letter case, so "True" gives
                    // true. Anything else, such as null or "1", leaves didRead false, so false
                    // covers both a negative answer and an unreadable reply.
                    bool.TryParse(rawResult, out var didRead);

                    return didRead;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
