/*
 * Fetches company-level cart data from the service at ServiceConfiguration.ValdaDorDomain: the
 * comment rules that match a search, and the company rules applied to a session. Each method
 * builds its own ClientServiceOptions with the session Guid in a Travel-UID header, opens a
 * RestServiceClient for that one request, and deserializes the JSON reply into a RequestOutcome
 * wrapper. Nothing is kept between calls except the injected configuration, so the two methods can
 * be called in any order. Any exception along the way leaves through CreateRequiredException from
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Comments;
using ValdaDor.Mobile.Services.Models.Company;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Mobile.Services.ServiceClient.Cart
{
    public class CartCompanyServiceClient :
        ServiceClientBase<ValdaDorServiceConfiguration>,
        ICartCompanyServiceClient
    {
        public CartCompanyServiceClient(ValdaDorServiceConfiguration
            serviceConfiguration) : base(serviceConfiguration)
        {
        }

        public async Task<RequestOutcome<List<CommentRule>>> GetComments(Guid sessionUid, CommentSearchOptions searchOptions)
        {
            try
            {
                // The Guid is written with ToString() in its default hyphenated 36-character form,
                // e.g. 3f2504e0-4f89-11d3-9a0c-0305e82c3301. The handler and the logging flag are
                // read from RestServiceFactory each time this runs.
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
                    // The search options go in a JSON POST body rather than in the URL. A null
                    // searchOptions serializes to the JSON text null and is still sent.
                    var data = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(searchOptions), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(CartServiceConstants.GetCommentsWithDropdownValues(),
                        RestServiceClient.RequestMethod.POST, data);

                    // The outcome is returned as deserialized, with no null check, so callers must
                    // cope with a null outcome or a null list inside it.
                    var response = JsonConvert.DeserializeObject<RequestOutcome<List<CommentRule>>>(rawResult);

                    return response;
                }
            }
            catch (Exception e)
            {
                // Anything thrown while building the options, sending or deserializing is handed
                // to CreateRequiredException, and the exception it returns is thrown in its place.
                throw CreateRequiredException(e);
            }
        }

        public async Task<RequestOutcome<CompanyRules>> GetAppliedCompanyRules(Guid sessionUid)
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
                    // Only the session header says what to look up. The GET has no body and no
                    // parameters beyond the path from CartServiceConstants, and its result is
                    // returned without a null check.
                    var rawResult = await restClient.SendRequestAsync(CartServiceConstants.GetAppliedCompanyRules(), RestServiceClient.RequestMethod.GET);
                    var data = JsonConvert.DeserializeObject<RequestOutcome<CompanyRules>>(rawResult);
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
