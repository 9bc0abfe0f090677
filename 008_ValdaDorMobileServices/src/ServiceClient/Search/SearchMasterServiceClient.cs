/*
 * Fetches lookup data such as countries, banks, exchange rates and provinces from the configured
 * service with HTTP GET calls and turns each JSON body into model objects. Every method follows
 * the same sequence. It builds fresh request options, asks CentralServiceConstants for the
 * endpoint, and sends the request through a RestServiceClient that lives only for that call. It
 * then deserializes the string with Json.NET and passes any failure to CreateRequiredException.
 * The only state reused across calls is the injected configuration and the static
 * RestServiceFactory settings, so the methods can be called independently and in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Expense.Currency;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Mobile.Services.ServiceClient.Search
{
    /// <summary>
    /// Declares no fields of its own; the configuration given to the constructor is stored by the
    /// base class and read through base.ServiceConfiguration each time a request is built.
    /// </summary>
    public class SearchMasterServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, ISearchMasterServiceClient
    {
        public SearchMasterServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// This is the one method here that adds no Travel-UID header, so it takes no session id;
        /// every other method sends the session id with its request.
        /// </summary>
        public async Task<List<MasterCountry?>?> GetCountries()
        {
            try
            {
                // The base URL comes from the service configuration on every call. A changed
                // ValdaDorDomain takes effect on the next request without rebuilding this client.
                var settings = new ClientServiceOptions
                {
                    BaseUrl = base.ServiceConfiguration.ValdaDorDomain,
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                var enpoint = CentralServiceConstants.GetCountries();

                // The using declaration disposes the client when the method exits, whether it
                // returns normally or an exception leaves for the catch block, so no client
                // outlives a single request.
                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                // A JSON null body deserializes to null, and null entries inside the array stay as
                // null elements, which is why both the list and its items are nullable; callers
                // must check both.
                var response = JsonConvert.DeserializeObject<List<MasterCountry?>?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                // Everything inside the try can fail here: building options, sending the request,
                // and DeserializeObject meeting malformed JSON. The caller receives whatever
                // exception CreateRequiredException returns for the caught one.
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Same flow as GetCountries, with the session id added as a Travel-UID header on the
        /// request.
        /// </summary>
        public async Task<List<KeyValueIntStr?>?> GetCompanyTypes(Guid sessionUid)
        {
            try
            {
                // Guid.ToString() uses the default hyphenated format, so the header value is
                // always 36 characters: 32 hex digits in groups of 8-4-4-4-12 joined by four
                // hyphens.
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

                var enpoint = CentralServiceConstants.GetCompanyTypes();

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                var response = JsonConvert.DeserializeObject<List<KeyValueIntStr?>?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Authenticated GET like GetCompanyTypes; only the endpoint and the MasterBank element
        /// type differ.
        /// </summary>
        public async Task<List<MasterBank?>?> GetBanks(Guid sessionUid)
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

                var enpoint = CentralServiceConstants.GetBanks();

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                var response = JsonConvert.DeserializeObject<List<MasterBank?>?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// The filter string is handed unchanged to the endpoint builder, with no null or empty
        /// check here; how it shapes the request is decided there.
        /// </summary>
        public async Task<List<MasterExchangeRate?>?> GetExchangeRates(Guid sessionUid, string filter)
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

                var enpoint = CentralServiceConstants.GetExchangeRates(filter);

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                var response = JsonConvert.DeserializeObject<List<MasterExchangeRate?>?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Unlike the other methods, this one returns a single object rather than a list.
        /// </summary>
        public async Task<ExchangeRate?> GetExchangeRate(Guid sessionUid, string fromCurrency, string toCurrency)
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

                // Both currency codes go to the endpoint builder without validation here, so a
                // null or empty code reaches it unchanged.
                var enpoint = CentralServiceConstants.GetExchangeRate(fromCurrency, toCurrency);

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                // A JSON null body gives null here rather than an exception, so callers must
                // handle a null rate.
                var response = JsonConvert.DeserializeObject<ExchangeRate?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Authenticated GET returning the same KeyValueIntStr list shape as GetCompanyTypes, from
        /// a different endpoint.
        /// </summary>
        public async Task<List<KeyValueIntStr?>?> GetCardTypes(Guid sessionUid)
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

                var enpoint = CentralServiceConstants.GetCardTypes();

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                var response = JsonConvert.DeserializeObject<List<KeyValueIntStr?>?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Authenticated GET; the result is a list of MasterLoyaltyType items, any of which may be
        /// null.
        /// </summary>
        public async Task<List<MasterLoyaltyType?>?> GetLoyaltyTypes(Guid sessionUid)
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

                var enpoint = CentralServiceConstants.GetLoyaltyTypes();

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                var response = JsonConvert.DeserializeObject<List<MasterLoyaltyType?>?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// The items use the generic MasterIdCodeValue model rather than a type specific to meals.
        /// </summary>
        public async Task<List<MasterIdCodeValue?>?> GetMealTypes(Guid sessionUid)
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

                var enpoint = CentralServiceConstants.GetMealTypes();

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                var response = JsonConvert.DeserializeObject<List<MasterIdCodeValue?>?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Takes no country or search parameter, so the whole list returned by the endpoint comes
        /// back in one call and any narrowing is left to the caller.
        /// </summary>
        public async Task<List<MasterProvince?>?> GetProvinces(Guid sessionUid)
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

                var enpoint = CentralServiceConstants.GetProvinces();

                using var restClient = new RestServiceClient(settings);

                var rawResult = await restClient.SendRequestAsync(endpoint: enpoint, method: RestServiceClient.RequestMethod.GET);

                var response = JsonConvert.DeserializeObject<List<MasterProvince?>?>(rawResult);

                return response;
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
