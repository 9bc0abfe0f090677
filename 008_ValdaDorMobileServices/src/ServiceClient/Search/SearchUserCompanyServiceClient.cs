/*
 * Searches users by user type with HTTP GET calls to the configured service, sending the session
 * id in a Travel-UID header. Both methods build fresh options and get an endpoint from
 * CentralServiceConstants using the user type and search text. They send the request through a
 * per-call RestServiceClient, deserialize the JSON list with Json.NET and rethrow failures through
 * CreateRequiredException. No state is kept between calls beyond the injected configuration.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.User;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Mobile.Services.ServiceClient.Search
{
    public class SearchUserCompanyServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, ISearchUserCompanyServiceClient
    {
        public SearchUserCompanyServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// searchValue is nullable here and is passed straight to the endpoint builder, which
        /// decides how a null search is handled.
        /// </summary>
        public async Task<List<KeyValueIntStr?>?> SearchUserByUsersTypes(Guid sessionUid, UserTypes userType, string? searchValue)
        {
            try
            {
                var settings = new ClientServiceOptions()
                {
                    BaseUrl = base.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new[] { new Header("Travel-UID", sessionUid.ToString()) }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                var enpoint = CentralServiceConstants.GetUserByUserType(userType, searchValue);

                using var restClient = new RestServiceClient(settings);

                // The client is disposed on exit by the using declaration, so each search opens
                // and closes its own client.
                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                // A JSON null body gives null, and null array entries remain as null items, so
                // callers must check both levels.
                var data = JsonConvert.DeserializeObject<List<KeyValueIntStr?>?>(rawResult);

                return data;
            }
            catch (Exception e)
            {
                // Request failures and malformed JSON both end up here and leave as the exception
                // CreateRequiredException returns.
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Same request pattern as SearchUserByUsersTypes, but it uses a different endpoint
        /// builder, takes a non-nullable searchValue and returns SearchUserCompanyUsersByType
        /// items.
        /// </summary>
        public async Task<List<SearchUserCompanyUsersByType?>?> SearchCompanyUsersByUserType(Guid sessionUid, UserTypes userType, string searchValue)
        {
            try
            {
                var settings = new ClientServiceOptions()
                {
                    BaseUrl = base.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions()
                    {
                        Headers = new[] { new Header("Travel-UID", sessionUid.ToString()) }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                var enpoint = CentralServiceConstants.SearchCompanyUsersByUserType(userType, searchValue);

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                var data = JsonConvert.DeserializeObject<List<SearchUserCompanyUsersByType?>?>(rawResult);

                return data;
            }
            catch (Exception e)
            {
                // Failures from building options, sending the request or deserializing are all
                // passed to CreateRequiredException before reaching the caller.
                throw CreateRequiredException(e);
            }
        }
    }
}
