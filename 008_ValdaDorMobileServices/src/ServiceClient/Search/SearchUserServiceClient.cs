/*
 * Runs user lookups against the ValdaDor central service: by numeric id, by an exact-or match on a
 * filled-in view, and by a free search value. Each method builds client options pointing at
 * ServiceConfiguration.ValdaDorDomain with the session Guid in a Travel-UID header. It then opens
 * a RestServiceClient in a using block, sends a single request to an address built by
 * CentralServiceConstants, and either returns the text as is or parses it as a list of
 * UserSearchView. Calls share no state and can be made in any order. Exceptions are passed to
 * CreateRequiredException and its result is thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.User;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Mobile.Services.ServiceClient.Search
{
    public class SearchUserServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, ISearchUserServiceClient
    {
        public SearchUserServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// Returns the reply text unparsed, so the caller gets whatever format the service sends. A
        /// null reply passes through as null, since nothing here reads it.
        /// </summary>
        public async Task<string> SearchUserById(Guid sessionUid, int userId)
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
                    // The id goes only to the address builder; the request is a GET with no body.
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserDetailTextById(userId), RestServiceClient.RequestMethod.Get);
                    return rawResult;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// The same view type serves as query and result: the filled-in view is posted as JSON and
        /// the reply is parsed as a list of views.
        /// </summary>
        public async Task<List<UserSearchView>> SearchUsersExactOr(Guid sessionUid, UserSearchView view)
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
                    // Newtonsoft defaults apply, so unset reference properties of the view are
                    // still sent, as JSON null, unless the model's own attributes say otherwise.
                    var payload = new RestServiceClient.StringPayload(Newtonsoft.Json.JsonConvert.SerializeObject(view), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserExactOrDetail(), RestServiceClient.RequestMethod.Post, payload);
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UserSearchView>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Passes the search text to the address builder for a GET; any encoding of the text into
        /// the address happens there, not here.
        /// </summary>
        public async Task<List<UserSearchView>> SearchAllUsers(Guid sessionUid, string searchValue)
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
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUsersByValue(searchValue), RestServiceClient.RequestMethod.Get);
                    // A reply of [] gives an empty list. A null reply makes DeserializeObject
                    // throw ArgumentNullException, which then goes to CreateRequiredException like
                    // any other failure.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UserSearchView>>(rawResult);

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
