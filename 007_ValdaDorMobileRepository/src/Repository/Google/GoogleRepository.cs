/*
 * Wraps three Google lookups so that callers get a Result instead of an exception: place details
 * by ID, a text search with an optional position, and the address for a coordinate. Each public
 * method follows the same path. It checks device connectivity through the base class, awaits the
 * matching call on the injected service client, and passes the response to a GoogleMapper success
 * method. Exceptions from that call become failure results tagged with a FailureType and a
 * message, and an offline device yields an Offline failure without any request being sent. The
 * class holds no field other than the service client, and the cache manager given to the
 * constructor goes only to the base class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Google;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;

namespace ValdaDor.Mobile.Repository.Repository.Google
{
    /// <summary>
    ///     Google repository
    /// </summary>
    public class GoogleRepository : RepositoryBase, IGoogleRepository
    {
        /// <summary>
        /// Client that performs the actual Google calls; it is set once in the constructor and
        /// shared by all three methods.
        /// </summary>
        private readonly IGoogleServiceClient _googleServiceClient;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="cacheManager"></param>
        /// <param name="googleServiceClient"></param>
        public GoogleRepository(ICacheManager cacheManager, IGoogleServiceClient googleServiceClient) : base(cacheManager)
        {
            // The cache manager is passed on to RepositoryBase; none of the methods in this class
            // read it directly.
            _googleServiceClient = googleServiceClient;
        }

        /// <summary>
        ///     Gets address details from a google place by its ID.
        /// </summary>
        /// <param name="placeId">Id of the place to get details for.</param>
        /// <returns>Places details</returns>
        public async Task<Result<GoogleAddressDetailResult>> GetPlaceById(string placeId)
        {
            #region Check Device is Online

            // Connectivity is checked before the try block, so the Offline failure at the end of
            // the method is reached only when this returns false, and in that case no request is
            // sent.
            if (IsDeviceOnline())
            {
                try
                {
                    // Any exception thrown while awaiting this call is routed to the catch clauses
                    // below, which are tested top to bottom, so the final Exception clause only
                    // receives types not matched earlier.
                    var serviceResponse = await _googleServiceClient.GetPlaceById(placeId);

                    // Mapping happens inside the try block as well, so an exception raised by the
                    // mapper is also turned into a failure result rather than escaping the method.
                    var mappedServiceResponse = GoogleMapper.GoogleAddressDetailResultToSuccess(serviceResponse);

                    return mappedServiceResponse;
                }
                catch (OAuthException e)
                {
                    // OAuth failures are returned without calling LogServiceClientException,
                    // unlike every other catch clause in this method.
                    return GoogleMapper.GoogleAddressDetailResultToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException e)
                {
                    LogServiceClientException(e);
                    // Client, server and general service-client exceptions are first logged
                    // through the base class, then mapped to their own FailureType with a
                    // localized message.
                    return GoogleMapper.GoogleAddressDetailResultToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleAddressDetailResultToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleAddressDetailResultToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException e)
                {
                    LogServiceClientException(e);
                    // A server-offline exception is reported with the ServiceClientException
                    // failure type and keeps the exception's own message instead of a localized
                    // text.
                    return GoogleMapper.GoogleAddressDetailResultToFailure(FailureType.ServiceClientException, e, e.Message);
                }
                catch (ServiceTimeoutException e)
                {
                    LogServiceClientException(e);
                    // Timeouts get their own FailureType, so callers can tell a slow service apart
                    // from a rejected request.
                    return GoogleMapper.GoogleAddressDetailResultToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception e)
                {
                    LogServiceClientException(e);
                    // Catch-all for anything not matched above, reported as FailureType.Exception
                    // with the localized unexpected-error text.
                    return GoogleMapper.GoogleAddressDetailResultToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            #endregion

            // The Offline failure carries no exception, so the mapper receives null in that
            // position.
            return GoogleMapper.GoogleAddressDetailResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        ///     Gets search results from Google.
        /// </summary>
        /// <param name="searchValue">Search criteria to lookup.</param>
        public async Task<Result<List<GoogleSearchResult>>> GetSearchResults(string searchValue, double? latitude, double? longitude)
        {
            #region Check Device is Online

            // Same connectivity check, call, mapping and catch sequence as GetPlaceById; only the
            // client method and the pair of mapper methods differ.
            if (IsDeviceOnline())
            {
                try
                {
                    // Latitude and longitude are nullable and are handed to the client unchanged;
                    // how a missing position affects the search is left to the client.
                    var serviceResponse = await _googleServiceClient.GetSearchResults(searchValue, latitude, longitude);

                    // The success mapper turns the raw client response into a Result wrapping a
                    // list of search results.
                    var mappedServiceResponse = GoogleMapper.GoogleSearchResultToSuccess(serviceResponse);

                    return mappedServiceResponse;
                }
                catch (OAuthException e)
                {
                    return GoogleMapper.GoogleSearchResultToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleSearchResultToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleSearchResultToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleSearchResultToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException e)
                {
                    LogServiceClientException(e);
                    // As in GetPlaceById, a server-offline exception uses the
                    // ServiceClientException type together with the exception's own message.
                    return GoogleMapper.GoogleSearchResultToFailure(FailureType.ServiceClientException, e, e.Message);
                }
                catch (ServiceTimeoutException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleSearchResultToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleSearchResultToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            #endregion

            return GoogleMapper.GoogleSearchResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        ///     Gets address from position.
        /// </summary>
        /// <param name="latitude">the latitude of the position.</param>
        /// <param name="longitude">the longitude of the position.</param>
        /// <returns>The address information of the position.</returns>
        public async Task<Result<List<GoogleGeocodeResult>>> GetAddressByPosition(double latitude, double longitude)
        {
            #region Check Device is Online

            // The coordinates are non-nullable here, so a position is always supplied to the
            // lookup, unlike the optional position in GetSearchResults.
            if (IsDeviceOnline())
            {
                try
                {
                    var serviceResponse = await _googleServiceClient.GetAddressByPosition(latitude, longitude);

                    // The mapped result holds a list of geocode results built from the whole
                    // client response.
                    var mappedServiceResponse = GoogleMapper.GoogleGeocodeResultToSuccess(serviceResponse);

                    return mappedServiceResponse;
                }
                catch (OAuthException e)
                {
                    return GoogleMapper.GoogleGeocodeResultToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleGeocodeResultToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleGeocodeResultToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleGeocodeResultToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException e)
                {
                    LogServiceClientException(e);
                    // Server-offline case: ServiceClientException type with the exception's
                    // message, as in the other two methods.
                    return GoogleMapper.GoogleGeocodeResultToFailure(FailureType.ServiceClientException, e, e.Message);
                }
                catch (ServiceTimeoutException e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleGeocodeResultToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception e)
                {
                    LogServiceClientException(e);
                    return GoogleMapper.GoogleGeocodeResultToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            #endregion

            // Offline result with a null exception and the localized device-offline message.
            return GoogleMapper.GoogleGeocodeResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
