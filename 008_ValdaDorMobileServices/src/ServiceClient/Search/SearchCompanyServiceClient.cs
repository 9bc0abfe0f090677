/*
 * Wraps remote search and lookup calls for companies, business units and cost centers. Every
 * public method follows the same path. It builds REST client options from the configured domain
 * and a Travel-UID header holding the session id. It sends a GET to a path made by
 * CentralServiceConstants or ExpenseServiceConstants. It then turns the JSON body into the return
 * type with Newtonsoft.Json. The methods share no state apart from the configuration held by the
 * base class and the RestServiceFactory settings, so they can be called in any order. Any failure
 * is turned into an exception by CreateRequiredException and thrown.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Company;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using static ValdaDor.Mobile.Services.Models.Settings.ExpenseServiceConstants;
using static ValdaDor.Mobile.Services.Models.Settings.CentralServiceConstants;
using static ValdaDor.Shared.ServiceClient.Rest.RestServiceClient;

#endregion

namespace ValdaDor.Mobile.Services.ServiceClient.Search
{
    /// <summary>
    ///     Provides access to the company, business unit and cost center searches that are
    ///     available through the internet.
    /// </summary>
    public class SearchCompanyServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>,
        ISearchCompanyServiceClient
    {
        #region Constructors

        /// <summary>
        /// The configuration is held by the base class, and its ValdaDorDomain is read as the base
        /// URL on each call rather than once here.
        /// </summary>
        public SearchCompanyServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds companies matching both a numeric type and a name. Both values are passed to
        /// CentralServiceConstants.GetCompanyDetailsByTypeAndName, which builds the request path,
        /// and the JSON array in the reply becomes the list.
        /// </summary>
        public async Task<List<CompanyNameSearch>> GetCompanyDetailsByTypeAndName(Guid sessionUid, Int32 type,
            String companyName)
        {
            // The try covers building the options as well as the request, so a failure while
            // reading the configuration also goes through CreateRequiredException.
            try
            {
                // Options are rebuilt on every call from ServiceConfiguration.ValdaDorDomain, so a
                // change to the configuration object's domain takes effect on the next request.
                // The session id travels only as the Travel-UID header, never in the path.
                var restClientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                // The using block disposes the client once the awaited request and parsing finish,
                // and also when either of them throws.
                using (var restClient = new RestServiceClient(restClientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.GetCompanyDetailsByTypeAndName(type, companyName),
                        RequestMethod.Get);

                    // A body of JSON null deserializes to null, not an empty list, so callers must
                    // allow for a null result.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CompanyNameSearch>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                // Throws the exception that the base class builds from e. Because it is thrown
                // here, the stack trace starts at this line rather than at the original failure
                // point.
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Same request flow as the type-and-name search, but the path is built from the company
        /// name alone.
        /// </summary>
        public async Task<List<CompanyNameSearch>> GetCompanyDetailsByName(Guid sessionUid, String companyName)
        {
            try
            {
                var restClientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(restClientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.GetCompanyDetailsByName(companyName),
                        RequestMethod.Get);

                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CompanyNameSearch>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Looks up a company's name by id. Unlike the other methods, it does not deserialize the
        /// reply.
        /// </summary>
        public async Task<String> GetCompanyNameById(Guid sessionUid, Int32 companyId)
        {
            try
            {
                var restClientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(restClientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.GetCompanyNameById(companyId),
                        RequestMethod.Get);

                    // The raw response body is returned unchanged. If the server sends the name as
                    // a JSON string, the surrounding quotes stay in the result.
                    return rawResult;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Searches the business units of one company by name. The reply is a JSON array of
        /// KeyValueIntStr pairs.
        /// </summary>
        public async Task<List<KeyValueIntStr>> SearchBusinessUnits(Guid sessionUid, Int32 companyId, String name)
        {
            try
            {
                var restClientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(restClientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.SearchBusinessUnits(companyId, name),
                        RequestMethod.Get);

                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<KeyValueIntStr>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Fetches a single CompanyOperationType object for a company id rather than a list. A JSON
        /// null body yields null.
        /// </summary>
        public async Task<CompanyOperationType> GetBusinessUnitOperationType(Guid sessionUid, Int32 companyId)
        {
            try
            {
                var restClientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(restClientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.GetBusinessUnitOperationType(companyId),
                        RequestMethod.Get);

                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<CompanyOperationType>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Searches cost centers filtered by company, business unit, name, active state and row
        /// limit. All five are handed to CentralServiceConstants.SearchCostCenters, which encodes
        /// them into the path.
        /// </summary>
        public async Task<List<KeyValueIntStr>> SearchCostCenters(Guid sessionUid, Int32 companyId,
            Int32 businessUnitId, String name, ActiveType activeType, RowLimitType rowLimit)
        {
            try
            {
                var restClientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(restClientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.SearchCostCenters(companyId, businessUnitId, name, activeType, rowLimit),
                        RequestMethod.Get);

                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<KeyValueIntStr>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Searches cost centers for a business unit by name through the expense-service path. It
        /// returns CostCenterAllocation items, not key/value pairs, and takes no company id.
        /// </summary>
        public async Task<List<CostCenterAllocation>> SearchCartCostCenters(Guid sessionUid, Int32 businessUnitId,
            String name)
        {
            try
            {
                var restClientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(restClientOptions))
                {
                    // The ExpenseServiceConstants qualifier selects the expense path builder
                    // instead of the CentralServiceConstants method with the same name used by
                    // SearchCostCenters above.
                    var rawResult = await restClient.SendRequestAsync(
                        ExpenseServiceConstants.SearchCostCenters(businessUnitId, name),
                        RequestMethod.Get);

                    // Only this method parses into CostCenterAllocation. If the expense endpoint's
                    // JSON shape changes, this is the line that breaks.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CostCenterAllocation>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                // Errors here are wrapped exactly as in the other methods, so callers handle every
                // search failure the same way.
                throw CreateRequiredException(e);
            }
        }

        #endregion
    }
}
