/*
 * Serves reference lookup lists (countries, company types, banks, card types, loyalty programmes,
 * meal types, provinces) and exchange rates from a remote service, with a local cache in front of
 * it. Every public method takes the same route. An offline device gets the cached copy or an
 * Offline failure. An online device reads the server configuration, may answer from cache, and
 * otherwise calls the service client, maps its response and caches any non-null data. Exceptions
 * raised on the online path come back as failure results instead of propagating. The only shared
 * state is the injected service client and the cache manager handed to the base class.
 */
using System;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Shared.ServiceClient.Exceptions;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Currency;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Services.Models.Generic;
using System.Threading;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using static ValdaDor.Mobile.Repository.Mappers.SearchMasterMapper;

namespace ValdaDor.Mobile.Repository.Repository.Search
{
    /// <summary>
    /// Each public method returns a Result wrapper built by per-type success and failure helpers.
    /// Callers inspect the result rather than catching exceptions, because the whole online path
    /// sits inside a try whose last clause catches every Exception.
    /// </summary>
    public class SearchMasterRepository : RepositoryBase, ISearchMasterRepository
    {
        /// <summary>
        /// Service client used for every remote fetch, set once in the constructor. GetCountries
        /// calls it without a session id; every other method passes the current user's SessionUid.
        /// </summary>
        private readonly ISearchMasterServiceClient _searchMasterServiceClient;

        /// <summary>
        /// The cache manager goes to the base class, which exposes it as CacheManager for every
        /// read and write below. Neither argument is checked here, so a null service client would
        /// only show up as an exception on the first online call that reaches the service, where
        /// the general catch turns it into FailureType.Exception.
        /// </summary>
        public SearchMasterRepository(ICacheManager cacheManager, ISearchMasterServiceClient searchMasterServiceClient) : base(cacheManager)
        {
            _searchMasterServiceClient = searchMasterServiceClient;
        }

        /// <summary>
        /// Returns the country list and, unlike the other list methods, needs no session id for the
        /// fetch. getCached only expresses a preference: with getCached true, an empty cache and an
        /// online server, the service is still called and the cache refreshed.
        /// </summary>
        public async Task<Result<List<MasterCountry>>> GetCountries(bool getCached = false)
        {
            // Connectivity is checked before anything else. When it fails, the whole try block is
            // skipped and only the cache read at the end of the method can answer.
            if (IsDeviceOnline())
            {
                try
                {
                    // Read inside the try so that an exception while fetching the configuration
                    // becomes a failure result through the catches below rather than escaping to
                    // the caller.
                    var serverConfig = FetchServerConfig();

                    // There are three cases. With getCached false and the server online, the cache
                    // is skipped and fresh data is always fetched. With getCached true and the
                    // server online, the cache is tried and a miss falls through to the service.
                    // With the server offline, the cache is tried whatever getCached says.
                    if (getCached || !serverConfig.IsOnline)
                    {
                        // Local storage under MasterCountryCodeList, the same key that the insert
                        // and both fallback reads use. Changing it in one place only would make
                        // the other places read a different entry.
                        var cache = await CacheManager.GetStoredObject<List<MasterCountry>>(CacheStorageType.Local, CacheStorageKeyType.MasterCountryCodeList);

                        // A hit returns at once with both result flags true, so no service call,
                        // mapping or cache refresh happens on this path.
                        if (cache != null)
                            return new Result<List<MasterCountry>>(true, true, cache,
                                "Retrieved cached Master Country Codes");

                        // Reached only after a cache miss. With the server offline there is no
                        // other source, so the configuration's own message is passed through
                        // unlocalized. When getCached alone caused the lookup, this test is false
                        // and execution continues to the live request.
                        if (!serverConfig.IsOnline)
                            return GetMasterCountryToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    // A thrown exception here jumps to the first matching catch below, and nothing
                    // is written to the cache.
                    var serviceResponse = await _searchMasterServiceClient.GetCountries();
                    // The raw service response is turned into a Result by the success helper. Its
                    // Data decides whether the cache gets updated.
                    var result = GetMasterCountryToSuccess(serviceResponse);

                    // Null Data is returned as the helper produced it, without touching the cache,
                    // so an earlier cached list stays available for timeout and offline fallbacks.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    
                    // Awaited before returning, with a two-week expiry. If the insert throws, the
                    // general catch reports a failure even though fresh data was already fetched
                    // and mapped.
                    await CacheManager.InsertObject(
                        CacheStorageType.Local, CacheStorageKeyType.MasterCountryCodeList, CacheStoreExpiryTimeType.TwoWeeks,
                        result.Data);
                    
                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    // Authorization failures are mapped without a log call, unlike the other typed
                    // handlers, and carry the localized OAuth message.
                    return  GetMasterCountryToFailure(
                        FailureType.OAuthAuthorizationException,
                        openAuthEx, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    // Logged before mapping so that the exception details are recorded. The
                    // returned failure pairs the exception with a localized text.
                    LogServiceClientException(clientEx);

                    return GetMasterCountryToFailure(
                        FailureType.ClientException,
                        clientEx, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    LogServiceClientException(serverEx);

                    // Server-side errors get their own failure type and localized message, so
                    // callers can tell them apart from client-side errors.
                    return GetMasterCountryToFailure(
                        FailureType.ServerException,
                        serverEx, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    // Catch clauses are tried from top to bottom and the first match wins, so any
                    // ServiceClientException that the two clauses above did not match lands here.
                    LogServiceClientException(serviceClientEx);

                    return GetMasterCountryToFailure(
                        FailureType.ServiceClientException,
                        serviceClientEx, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    // A thrown offline error is tagged FailureType.ServiceClientException and
                    // carries the exception's own message rather than a localized string. The
                    // configuration check above uses ServerOfflineException instead.
                    LogServiceClientException(serverOfflineEx);

                    return GetMasterCountryToFailure(
                        FailureType.ServiceClientException,
                        serverOfflineEx, serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // On a timeout, the method falls back to whatever the cache holds, even when
                    // the caller did not ask for cached data. A hit is returned as success.
                    var timeoutCache = await CacheManager.GetStoredObject<List<MasterCountry>>(CacheStorageType.Local, CacheStorageKeyType.MasterCountryCodeList);

                    if (timeoutCache != null)
                        return new Result<List<MasterCountry>>(true, true, timeoutCache,
                            "Service call timed out, retrieved cached data");

                    // Logging happens only when the fallback found nothing, so a timeout covered
                    // by cached data leaves no log entry.
                    LogServiceClientException(serviceTimeoutEx);

                    return GetMasterCountryToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // Catch-all for anything the typed handlers did not match, including
                    // exceptions from the mapping helper or the cache insert.
                    LogServiceClientException(ex);

                    return GetMasterCountryToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Reached only when IsDeviceOnline returned false. Every path inside the online branch
            // returns, so execution never falls through to here from it.
            var offlineCache = await CacheManager.GetStoredObject<List<MasterCountry>>(CacheStorageType.Local, CacheStorageKeyType.MasterCountryCodeList);

            if (offlineCache != null)
                return new Result<List<MasterCountry>>(true, true, offlineCache,
                    "Retrieved cached Master Country Codes");

            // With no connection and no cached copy there is nothing to return, so the failure is
            // tagged Offline with no exception attached.
            return GetMasterCountryToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Follows the GetCountries flow, except that the fetch needs the current user's session id
        /// and the data lives under MasterCompanyTypesList.
        /// </summary>
        public async Task<Result<List<MasterCompanyType>>> GetCompanyTypes(bool getCached = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverConfig = FetchServerConfig();

                    // With getCached true and the server online, a cache miss still reaches the
                    // service. Only an offline server turns a miss into a failure.
                    if (getCached || !serverConfig.IsOnline)
                    {
                        var cache = await CacheManager.GetStoredObject<List<MasterCompanyType>>(CacheStorageType.Local,
                                                                                                CacheStorageKeyType.MasterCompanyTypesList);

                        if (cache != null)
                            return new Result<List<MasterCompanyType>>(true, true, cache,
                                                                       "Retrieved cached values");

                        if (!serverConfig.IsOnline)
                            return GetMasterCompanyTypeToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    // Looked up after the cache check, so a cache hit never needs a logged-in
                    // user. If this returns null, reading SessionUid throws and the general catch
                    // reports FailureType.Exception.
                    var cachedUser = await GetCurrentLoggedInUser(true);
                    // Only the session id is sent. The response passes through the company-type
                    // success helper in the same way the country response does.
                    var serviceResponse = await _searchMasterServiceClient.GetCompanyTypes(cachedUser.SessionUid);
                    var result = GetMasterCompanyTypeToSuccess(serviceResponse);

                    // Null Data skips the insert, so earlier cached company types remain the
                    // fallback for timeouts and offline calls.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    // Stored locally for two weeks. A later call with getCached false and the
                    // server online fetches again and overwrites this entry.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.MasterCompanyTypesList,
                                                    CacheStoreExpiryTimeType.TwoWeeks, result.Data);


                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    // Returned without logging, using the same localized OAuth message as every
                    // other method here.
                    return GetMasterCompanyTypeToFailure(FailureType.OAuthAuthorizationException, openAuthEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    LogServiceClientException(clientEx);

                    return GetMasterCompanyTypeToFailure(FailureType.ClientException, clientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    // Logged and reported as FailureType.ServerException. The exception object
                    // travels with the result for callers that need details.
                    LogServiceClientException(serverEx);

                    return GetMasterCompanyTypeToFailure(FailureType.ServerException, serverEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    LogServiceClientException(serviceClientEx);

                    return GetMasterCompanyTypeToFailure(FailureType.ServiceClientException, serviceClientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    LogServiceClientException(serverOfflineEx);

                    // When the offline condition arrives as a thrown exception rather than through
                    // the configuration, the result is tagged ServiceClientException and carries
                    // the exception's own message.
                    return GetMasterCompanyTypeToFailure(FailureType.ServiceClientException, serverOfflineEx,
                                                      serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // The timeout fallback reads the same key as the normal cache path, so data
                    // from any earlier successful fetch can be served here.
                    var timeoutCache = await CacheManager.GetStoredObject<List<MasterCompanyType>>(CacheStorageType.Local,
                                                                                                   CacheStorageKeyType.MasterCompanyTypesList);

                    if (timeoutCache != null)
                        return new Result<List<MasterCompanyType>>(true, true, timeoutCache,
                                                                   "Service call timed out, retrieved cached data");

                    LogServiceClientException(serviceTimeoutEx);

                    return GetMasterCompanyTypeToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // Anything else, such as a null user from the session lookup, ends here as
                    // FailureType.Exception with a localized generic message.
                    LogServiceClientException(ex);

                    return GetMasterCompanyTypeToFailure(FailureType.Exception, ex,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // An offline device can only use what an earlier online call inserted under
            // MasterCompanyTypesList.
            var offlineCache = await CacheManager.GetStoredObject<List<MasterCompanyType>>(CacheStorageType.Local,
                                                                                           CacheStorageKeyType.MasterCompanyTypesList);

            if (offlineCache != null)
                return new Result<List<MasterCompanyType>>(true, true, offlineCache,
                                                           "Retrieved cached Master Country Codes");

            return GetMasterCompanyTypeToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Bank list, following the company-type flow: session id required, stored under
        /// MasterBanksTypesList for two weeks, with a cache fallback on timeout.
        /// </summary>
        public async Task<Result<List<MasterBank>>> GetBanks(bool getCached = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverConfig = FetchServerConfig();

                    // An offline server forces the cache lookup even with getCached false. A hit
                    // is then returned as success, indistinguishable from an explicit cache
                    // request.
                    if (getCached || !serverConfig.IsOnline)
                    {
                        var cache = await CacheManager.GetStoredObject<List<MasterBank>>(CacheStorageType.Local,
                                                                                         CacheStorageKeyType.MasterBanksTypesList);

                        if (cache != null)
                            return new Result<List<MasterBank>>(true, true, cache,
                                                                "Retrieved cached values");

                        if (!serverConfig.IsOnline)
                            return GetMasterBankTypeToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    // Read only on the live path. Cache hits above return before the user is
                    // needed.
                    var cachedUser = await GetCurrentLoggedInUser(true);
                    var serviceResponse = await _searchMasterServiceClient.GetBanks(cachedUser.SessionUid);
                    var result = GetMasterBankTypeToSuccess(serviceResponse);

                    // When Data is null, the caller gets the helper's result unchanged and the
                    // previous cache entry is kept.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    // The insert is awaited before returning, so the write has finished by the
                    // time the caller receives the result.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.MasterBanksTypesList,
                                                    CacheStoreExpiryTimeType.TwoWeeks, result.Data);


                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    return GetMasterBankTypeToFailure(FailureType.OAuthAuthorizationException, openAuthEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    // Client errors are logged and mapped to FailureType.ClientException with a
                    // localized message.
                    LogServiceClientException(clientEx);

                    return GetMasterBankTypeToFailure(FailureType.ClientException, clientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    LogServiceClientException(serverEx);

                    return GetMasterBankTypeToFailure(FailureType.ServerException, serverEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    LogServiceClientException(serviceClientEx);

                    return GetMasterBankTypeToFailure(FailureType.ServiceClientException, serviceClientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    LogServiceClientException(serverOfflineEx);

                    return GetMasterBankTypeToFailure(FailureType.ServiceClientException, serverOfflineEx,
                                                      serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // Timeout fallback. A cache hit here is returned as success even though the
                    // live request failed.
                    var timeoutCache = await CacheManager.GetStoredObject<List<MasterBank>>(CacheStorageType.Local,
                                                                                            CacheStorageKeyType.MasterBanksTypesList);

                    if (timeoutCache != null)
                        return new Result<List<MasterBank>>(true, true, timeoutCache,
                                                            "Service call timed out, retrieved cached data");

                    LogServiceClientException(serviceTimeoutEx);

                    return GetMasterBankTypeToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);

                    return GetMasterBankTypeToFailure(FailureType.Exception, ex,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline read from the same MasterBanksTypesList entry that the online path fills.
            var offlineCache = await CacheManager.GetStoredObject<List<MasterBank>>(CacheStorageType.Local,
                                                                                    CacheStorageKeyType.MasterBanksTypesList);

            if (offlineCache != null)
                return new Result<List<MasterBank>>(true, true, offlineCache,
                                                    "Retrieved cached Master Country Codes");

            return GetMasterBankTypeToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Returns exchange rates for the given filter, which is passed straight to the service.
        /// The cache holds one list per filter, keyed by the filter.
        /// </summary>
        public async Task<Result<List<MasterExchangeRate>>> GetExchangeRates(string filter, bool getCached = false)
        {
            // Same connectivity gate as the list methods. Exchange-rate lists differ in their
            // one-hour expiry and in not falling back to the cache on a timeout.
            if (IsDeviceOnline())
            {
                try
                {
                    var serverConfig = FetchServerConfig();

                    // With getCached true, only a list cached for this exact filter counts. A list
                    // stored under a different filter is a miss, so the service is called.
                    if (getCached || !serverConfig.IsOnline)
                    {
                        // The filter is passed as the extra key argument to both the read and the
                        // insert. The two calls must agree for the entry to be found again.
                        var cache = await CacheManager.GetStoredObject<List<MasterExchangeRate>>(CacheStorageType.Local, CacheStorageKeyType.MasterExchangeRates, filter);

                        if (cache != null)
                            return new Result<List<MasterExchangeRate>>(true, true, cache,
                                                                "Retrieved cached values");

                        if (!serverConfig.IsOnline)
                            return GetMasterExchangeRateToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    var cachedUser = await GetCurrentLoggedInUser(true);
                    // The filter goes to the service unchanged, next to the session id.
                    var serviceResponse = await _searchMasterServiceClient.GetExchangeRates(cachedUser.SessionUid, filter);
                    var result = GetMasterExchangeRateToSuccess(serviceResponse);

                    // Null Data returns early and writes nothing under this filter's key.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    // One-hour expiry, far shorter than the two weeks used for the reference
                    // lists.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.MasterExchangeRates,
                                                    CacheStoreExpiryTimeType.OneHour, result.Data, filter);


                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    // Authorization failures are returned without logging, as in the list methods.
                    return GetMasterExchangeRateToFailure(FailureType.OAuthAuthorizationException, openAuthEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    LogServiceClientException(clientEx);

                    return GetMasterExchangeRateToFailure(FailureType.ClientException, clientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    LogServiceClientException(serverEx);

                    return GetMasterExchangeRateToFailure(FailureType.ServerException, serverEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    LogServiceClientException(serviceClientEx);

                    return GetMasterExchangeRateToFailure(FailureType.ServiceClientException, serviceClientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    LogServiceClientException(serverOfflineEx);

                    return GetMasterExchangeRateToFailure(FailureType.ServiceClientException, serverOfflineEx,
                                                      serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // There is no cache fallback on timeout here. The exception is logged and a
                    // timeout failure returned, even if a list for this filter is cached.
                    LogServiceClientException(serviceTimeoutEx);

                    return GetMasterExchangeRateToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);

                    // Unmatched exceptions, including any thrown by the cache insert, end here as
                    // FailureType.Exception.
                    return GetMasterExchangeRateToFailure(FailureType.Exception, ex,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Uses the same filter-qualified key as the insert. A filter never fetched while
            // online has no entry and yields the Offline failure.
            var offlineCache = await CacheManager.GetStoredObject<List<MasterExchangeRate>>(CacheStorageType.Local,
                                                                                    CacheStorageKeyType.MasterExchangeRates, filter);

            if (offlineCache != null)
                return new Result<List<MasterExchangeRate>>(true, true, offlineCache,
                                                    "Retrieved cached Master Exchange Rates");

            return GetMasterExchangeRateToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Returns a single rate from fromCurrency to toCurrency, which defaults to "ZAR". Both
        /// currencies are passed to the service. The cache holds one ExchangeRate per currency
        /// pair, keyed by both currencies.
        /// </summary>
        public async Task<Result<ExchangeRate>> GetExchangeRate(string fromCurrency, string toCurrency = "ZAR", 
                                                                        bool getCached = false)
        {
            // The pair key is fromCurrency + toCurrency with no separator, so USD to the default
            // ZAR gives USDZAR. C# treats a null string as empty in concatenation, so a null
            // fromCurrency yields just ZAR.
            if (IsDeviceOnline())
            {
                try
                {
                    var serverConfig = FetchServerConfig();

                    // An explicit cache request or a server reported as offline returns the
                    // cached rate of this pair if it exists.
                    if (getCached || !serverConfig.IsOnline)
                    {
                        // The read and the insert build the key with the same concatenation.
                        // Changing the format in only one of them would make later reads miss.
                        var cache = await CacheManager.GetStoredObject<ExchangeRate>(CacheStorageType.Local, CacheStorageKeyType.ExchangeRate, fromCurrency + toCurrency);

                        if (cache != null)
                            return new Result<ExchangeRate>(true, true, cache, "Retrieved cached values");

                        // An offline server with no cached pair fails here. With only getCached
                        // set, a miss falls through to a live request.
                        if (!serverConfig.IsOnline)
                            return GetExchangeRateToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    var cachedUser = await GetCurrentLoggedInUser(true);

                    // Both currencies go to the service as given. The concatenated key is used
                    // only for the cache.
                    var serviceResponse = await _searchMasterServiceClient.GetExchangeRate(cachedUser.SessionUid, fromCurrency, toCurrency);
                    var result = GetExchangeRateToSuccess(serviceResponse);

                    // Null Data leaves any cached rate for this pair in place and returns the
                    // helper's result.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    // Five-minute expiry, the shortest in this class. The pair key comes after the
                    // data, matching the argument order of the exchange-rates insert.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.ExchangeRate, 
                                                    CacheStoreExpiryTimeType.FiveMinutes, result.Data, fromCurrency + toCurrency);


                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    return GetExchangeRateToFailure(FailureType.OAuthAuthorizationException, openAuthEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    LogServiceClientException(clientEx);

                    // Client errors are logged and mapped with a localized message, like every
                    // other method.
                    return GetExchangeRateToFailure(FailureType.ClientException, clientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    LogServiceClientException(serverEx);

                    return GetExchangeRateToFailure(FailureType.ServerException, serverEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    LogServiceClientException(serviceClientEx);

                    return GetExchangeRateToFailure(FailureType.ServiceClientException, serviceClientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    LogServiceClientException(serverOfflineEx);

                    // A thrown offline error is reported as ServiceClientException with its own
                    // message, as in the other methods.
                    return GetExchangeRateToFailure(FailureType.ServiceClientException, serverOfflineEx,
                                                      serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // As with the rate lists, a timeout is not answered from cache. It is logged
                    // and reported as FailureType.ServiceTimeoutException.
                    LogServiceClientException(serviceTimeoutEx);

                    return GetExchangeRateToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);

                    return GetExchangeRateToFailure(FailureType.Exception, ex,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline path: the cached rate of this pair is returned if it has not expired.
            var offlineCache = await CacheManager.GetStoredObject<ExchangeRate>(CacheStorageType.Local, CacheStorageKeyType.ExchangeRate, fromCurrency + toCurrency);

            if (offlineCache != null)
                return new Result<ExchangeRate>(true, true, offlineCache, "Retrieved cached exchange rate");

            // Offline with no cached pair returns the Offline failure. No session lookup happens
            // on this path.
            return GetExchangeRateToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Card types follow the company-type pattern under MasterCardTypesList: session id
        /// required, two-week expiry, and a cache fallback on timeout.
        /// </summary>
        public async Task<Result<List<MasterCardType>>> GetCardTypes(bool getCached = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverConfig = FetchServerConfig();

                    // getCached or an offline server sends the call to the cache first. Only the
                    // offline case stops at a miss.
                    if (getCached || !serverConfig.IsOnline)
                    {
                        var cache = await CacheManager.GetStoredObject<List<MasterCardType>>(CacheStorageType.Local,
                                                                                         CacheStorageKeyType.MasterCardTypesList);

                        if (cache != null)
                            return new Result<List<MasterCardType>>(true, true, cache,
                                                                "Retrieved cached values");

                        if (!serverConfig.IsOnline)
                            return GetMasterCardTypeToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    // Needed only when the cache did not answer.
                    var cachedUser = await GetCurrentLoggedInUser(true);
                    var serviceResponse = await _searchMasterServiceClient.GetCardTypes(cachedUser.SessionUid);
                    var result = GetMasterCardTypeToSuccess(serviceResponse);

                    // Null Data returns early without writing, keeping any earlier card-type list
                    // as the fallback.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    // Two-week expiry, like the other reference lists.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.MasterCardTypesList,
                                                    CacheStoreExpiryTimeType.TwoWeeks, result.Data);


                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    return GetMasterCardTypeToFailure(FailureType.OAuthAuthorizationException, openAuthEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    LogServiceClientException(clientEx);

                    return GetMasterCardTypeToFailure(FailureType.ClientException, clientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    LogServiceClientException(serverEx);

                    return GetMasterCardTypeToFailure(FailureType.ServerException, serverEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    LogServiceClientException(serviceClientEx);

                    return GetMasterCardTypeToFailure(FailureType.ServiceClientException, serviceClientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    LogServiceClientException(serverOfflineEx);

                    return GetMasterCardTypeToFailure(FailureType.ServiceClientException, serverOfflineEx,
                                                      serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // The timeout fallback reads MasterCardTypesList. A hit skips the log call
                    // below.
                    var timeoutCache = await CacheManager.GetStoredObject<List<MasterCardType>>(CacheStorageType.Local,
                                                                                         CacheStorageKeyType.MasterCardTypesList);

                    if (timeoutCache != null)
                        return new Result<List<MasterCardType>>(true, true, timeoutCache,
                                                            "Service call timed out, retrieved cached data");

                    LogServiceClientException(serviceTimeoutEx);

                    return GetMasterCardTypeToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);

                    return GetMasterCardTypeToFailure(FailureType.Exception, ex,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline path. An entry exists only if an earlier online fetch returned non-null
            // Data.
            var offlineCache = await CacheManager.GetStoredObject<List<MasterCardType>>(CacheStorageType.Local,
                                                                                    CacheStorageKeyType.MasterCardTypesList);

            if (offlineCache != null)
                return new Result<List<MasterCardType>>(true, true, offlineCache,
                                                    "Retrieved cached Master Country Codes");

            return GetMasterCardTypeToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Loyalty programmes are cached under MasterLoyaltyProgrammesList and fetched through the
        /// service's GetLoyaltyTypes. Otherwise the flow matches GetCardTypes.
        /// </summary>
        public async Task<Result<List<MasterLoyaltyType>>> GetLoyaltyProgrammes(bool getCached = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverConfig = FetchServerConfig();

                    if (getCached || !serverConfig.IsOnline)
                    {
                        var cache = await CacheManager.GetStoredObject<List<MasterLoyaltyType>>(CacheStorageType.Local,
                                                                                                CacheStorageKeyType.MasterLoyaltyProgrammesList);

                        if (cache != null)
                            return new Result<List<MasterLoyaltyType>>(true, true, cache,
                                                                       "Retrieved cached Master Loyalty Programmes");

                        // A cache miss with the server offline fails here with the configuration's
                        // message. With the server online, the live request follows.
                        if (!serverConfig.IsOnline)
                            return GetMasterLoyaltyTypeToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    var cachedUser = await GetCurrentLoggedInUser(true);
                    // The service method name differs from this method's name, but the response is
                    // mapped by the loyalty-type success helper.
                    var serviceResponse = await _searchMasterServiceClient.GetLoyaltyTypes(cachedUser.SessionUid);
                    var result = GetMasterLoyaltyTypeToSuccess(serviceResponse);

                    if (result.Data == null)
                    {
                        return result;
                    }
                    // Two-week local expiry under the same key that the three cache reads use.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.MasterLoyaltyProgrammesList,
                                                    CacheStoreExpiryTimeType.TwoWeeks, result.Data);


                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    return GetMasterLoyaltyTypeToFailure(FailureType.OAuthAuthorizationException, openAuthEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    LogServiceClientException(clientEx);

                    return GetMasterLoyaltyTypeToFailure(FailureType.ClientException, clientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    LogServiceClientException(serverEx);

                    return GetMasterLoyaltyTypeToFailure(FailureType.ServerException, serverEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    LogServiceClientException(serviceClientEx);

                    return GetMasterLoyaltyTypeToFailure(FailureType.ServiceClientException, serviceClientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    LogServiceClientException(serverOfflineEx);

                    // Thrown offline errors become ServiceClientException failures carrying the
                    // exception's own message.
                    return GetMasterLoyaltyTypeToFailure(FailureType.ServiceClientException, serverOfflineEx,
                                                      serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // Timeout fallback to the cached programmes, returned as success when present.
                    var timeoutCache = await CacheManager.GetStoredObject<List<MasterLoyaltyType>>(CacheStorageType.Local,
                                                                                                   CacheStorageKeyType.MasterLoyaltyProgrammesList);

                    if (timeoutCache != null)
                        return new Result<List<MasterLoyaltyType>>(true, true, timeoutCache,
                                                                   "Service call timed out, retrieved cached data");

                    LogServiceClientException(serviceTimeoutEx);

                    return GetMasterLoyaltyTypeToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);

                    return GetMasterLoyaltyTypeToFailure(FailureType.Exception, ex,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline devices can only see programmes stored by an earlier successful online call.
            var offlineCache = await CacheManager.GetStoredObject<List<MasterLoyaltyType>>(CacheStorageType.Local,
                                                                                           CacheStorageKeyType.MasterLoyaltyProgrammesList);

            if (offlineCache != null)
                return new Result<List<MasterLoyaltyType>>(true, true, offlineCache,
                                                           "Retrieved cached Master Loyalty Programmes");

            return GetMasterLoyaltyTypeToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
        
        /// <summary>
        /// Meal types are fetched through the service's GetMealTypes and cached under
        /// MasterMealTypesList for two weeks, with the shared online, timeout and offline handling.
        /// </summary>
        public async Task<Result<List<MasterMeal>>> GetMeals(bool getCached = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverConfig = FetchServerConfig();

                    // An explicit cache request with an empty cache still reaches the service
                    // while the server is online.
                    if (getCached || !serverConfig.IsOnline)
                    {
                        var cache = await CacheManager.GetStoredObject<List<MasterMeal>>(CacheStorageType.Local,
                                                                                         CacheStorageKeyType.MasterMealTypesList);

                        if (cache != null)
                            return new Result<List<MasterMeal>>(true, true, cache,
                                                                "Retrieved cached Master Meal Types");

                        if (!serverConfig.IsOnline)
                            return GetMasterMealToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    var cachedUser = await GetCurrentLoggedInUser(true);
                    // Sent with the session id of the user looked up just above.
                    var serviceResponse = await _searchMasterServiceClient.GetMealTypes(cachedUser.SessionUid);
                    var result = GetMasterMealToSuccess(serviceResponse);

                    // Null Data skips the cache write, and the result is returned as mapped.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.MasterMealTypesList,
                                                    CacheStoreExpiryTimeType.TwoWeeks, result.Data);


                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    return GetMasterMealToFailure(FailureType.OAuthAuthorizationException, openAuthEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    LogServiceClientException(clientEx);

                    return GetMasterMealToFailure(FailureType.ClientException, clientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    LogServiceClientException(serverEx);

                    return GetMasterMealToFailure(FailureType.ServerException, serverEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    LogServiceClientException(serviceClientEx);

                    return GetMasterMealToFailure(FailureType.ServiceClientException, serviceClientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    LogServiceClientException(serverOfflineEx);

                    return GetMasterMealToFailure(FailureType.ServiceClientException, serverOfflineEx,
                                                      serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // On a timeout, cached meal types are returned as success if present.
                    // Otherwise the timeout is logged and reported.
                    var timeoutCache = await CacheManager.GetStoredObject<List<MasterMeal>>(CacheStorageType.Local,
                                                                                            CacheStorageKeyType.MasterMealTypesList);

                    if (timeoutCache != null)
                        return new Result<List<MasterMeal>>(true, true, timeoutCache,
                                                            "Service call timed out, retrieved cached data");

                    LogServiceClientException(serviceTimeoutEx);

                    return GetMasterMealToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);

                    return GetMasterMealToFailure(FailureType.Exception, ex,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline read of MasterMealTypesList.
            var offlineCache = await CacheManager.GetStoredObject<List<MasterMeal>>(CacheStorageType.Local,
                                                                                    CacheStorageKeyType.MasterMealTypesList);

            if (offlineCache != null)
                return new Result<List<MasterMeal>>(true, true, offlineCache,
                                                    "Retrieved cached Master Meal Types");

            return GetMasterMealToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
        
        /// <summary>
        /// Provinces are fetched through GetProvinces with the session id and cached under
        /// MasterProvinceList, following the same structure as the other list methods.
        /// </summary>
        public async Task<Result<List<MasterProvince>>> GetProvinces(bool getCached = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverConfig = FetchServerConfig();

                    // An offline server forces the cache read regardless of getCached.
                    if (getCached || !serverConfig.IsOnline)
                    {
                        var cache = await CacheManager.GetStoredObject<List<MasterProvince>>(CacheStorageType.Local,
                                                                                         CacheStorageKeyType.MasterProvinceList);

                        if (cache != null)
                            return new Result<List<MasterProvince>>(true, true, cache,
                                                                "Retrieved cached Master Loyalty Programmes");

                        if (!serverConfig.IsOnline)
                            return GetMasterProvinceToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    var cachedUser = await GetCurrentLoggedInUser(true);
                    // Only the session id is sent. A failure here goes to the typed catches below.
                    var serviceResponse = await _searchMasterServiceClient.GetProvinces(cachedUser.SessionUid);
                    var result = GetMasterProvinceToSuccess(serviceResponse);

                    if (result.Data == null)
                    {
                        return result;
                    }
                    // Cached locally for two weeks once Data is non-null.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.MasterProvinceList,
                                                    CacheStoreExpiryTimeType.TwoWeeks, result.Data);


                    return result;
                }
                catch (OAuthException openAuthEx)
                {
                    return GetMasterProvinceToFailure(FailureType.OAuthAuthorizationException, openAuthEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientEx)
                {
                    LogServiceClientException(clientEx);

                    return GetMasterProvinceToFailure(FailureType.ClientException, clientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverEx)
                {
                    LogServiceClientException(serverEx);

                    return GetMasterProvinceToFailure(FailureType.ServerException, serverEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientEx)
                {
                    LogServiceClientException(serviceClientEx);

                    return GetMasterProvinceToFailure(FailureType.ServiceClientException, serviceClientEx,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineEx)
                {
                    LogServiceClientException(serverOfflineEx);

                    return GetMasterProvinceToFailure(FailureType.ServiceClientException, serverOfflineEx,
                                                      serverOfflineEx.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutEx)
                {
                    // Timeout fallback reads the same MasterProvinceList entry as the normal and
                    // offline paths.
                    var timeoutCache = await CacheManager.GetStoredObject<List<MasterProvince>>(CacheStorageType.Local,
                                                                                                CacheStorageKeyType.MasterProvinceList);

                    if (timeoutCache != null)
                        return new Result<List<MasterProvince>>(true, true, timeoutCache,
                                                            "Service call timed out, retrieved cached data");

                    LogServiceClientException(serviceTimeoutEx);

                    return GetMasterProvinceToFailure(FailureType.ServiceTimeoutException, serviceTimeoutEx,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);

                    return GetMasterProvinceToFailure(FailureType.Exception, ex,
                                                      LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline read of the province list written by the online path.
            var offlineCache = await CacheManager.GetStoredObject<List<MasterProvince>>(CacheStorageType.Local,
                                                                                        CacheStorageKeyType.MasterProvinceList);

            if (offlineCache != null)
                return new Result<List<MasterProvince>>(true, true, offlineCache,
                                                        "Retrieved cached Master Loyalty Programmes");

            // No connection and no cached provinces leads to the Offline failure, with no
            // exception attached.
            return GetMasterProvinceToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
