/*
 * Fetches trip lists, trip details, trip documents and transfer updates through a remote trip
 * service client, and uploads or deletes trip documents. Every method checks device connectivity
 * first and then the server status from remote configuration. Reads can be answered from the local
 * cache when the device is offline, when the server reports itself offline, or when the caller
 * passes getCached. The three trip list reads also fall back to the cache when a call times out.
 * TripItineraryMapper, or BaseMapper for deletes, turns service responses into success results and
 * turns caught exceptions into failure results that carry a FailureType and a message. As a
 * result, the online paths return results instead of throwing.
 */
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Transfer;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ValdaDor.Mobile.Repository.Repository.Travel
{
    /// <summary>
    /// Inherits the CacheManager property and the IsDeviceOnline, FetchServerConfig,
    /// GetCurrentLoggedInUser and LogServiceClientException helpers from RepositoryBase, and the
    /// methods below use them throughout. The class keeps no mutable state of its own beyond the
    /// three injected collaborators.
    /// </summary>
    public class TripItineraryRepository : RepositoryBase, ITripItineraryRepository
    {
        /// <summary>
        /// Used only by GetTripDocuments, which hands it to the mapper when converting the document
        /// response.
        /// </summary>
        private readonly IAttachmentRepository _attachmentRepository;
        /// <summary>
        /// Passed to the awaited success mappings in GetTripListDetails and GetFutureTripDetails.
        /// No other method uses it.
        /// </summary>
        private readonly IAttachmentServiceClient _attachmentServiceClient;
        /// <summary>
        /// Makes every remote call in this class. Each call receives the current user's SessionUid
        /// as its first argument.
        /// </summary>
        private readonly ITripItineraryServiceClient _tripServiceClient;

        /// <summary>
        /// Keeps the three collaborators as given, with no null checks here. The cache manager goes
        /// to the base class and is read back through the CacheManager property.
        /// </summary>
        public TripItineraryRepository(ICacheManager cacheManager,
                                       ITripItineraryServiceClient tripServiceClient,
                                       IAttachmentRepository attachmentRepository,
                                       IAttachmentServiceClient attachmentServiceClient)
            : base(cacheManager)
        {
            this._tripServiceClient = tripServiceClient;
            this._attachmentRepository = attachmentRepository;
            this._attachmentServiceClient = attachmentServiceClient;
        }

        /// <summary>
        /// Returns the trip overview list. includeFutureTrips, includePastTrips and daysToGoBack
        /// (default 90) are forwarded unchanged to the service. getCached asks for the cached list
        /// before contacting the service.
        /// </summary>
        public async Task<Result<List<TravelCartOverview>>> GetTripList(bool includeFutureTrips,
                                                                        bool includePastTrips,
                                                                        int daysToGoBack = 90,
                                                                        bool getCached = false)
        {
            // Every path below either returns early or assigns this before the final return, so
            // the default value never reaches the caller.
            Result<List<TravelCartOverview>> result = default;

            // Only the connectivity check decides whether the service can be contacted. In the
            // else branch the method can answer only from the cache, or fail with
            // FailureType.Offline.
            if (this.IsDeviceOnline())
            {
                try
                {
                    // Read before any sign-in lookup. Its IsOnline flag decides whether the cache
                    // is consulted, and its Message becomes the failure text when the server is
                    // reported offline.
                    ServerStatusConfig serverOffline = this.FetchServerConfig();
                    // There are three cases. If getCached is true and the server is online, the
                    // cache is tried and a miss falls through to the service call. If the server
                    // is offline, the cache is tried and a miss returns a ServerOfflineException
                    // failure. If getCached is false and the server is online, the cache is
                    // skipped entirely.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        // Uses the TripItineraryList key with no suffix, the same entry that the
                        // timeout and offline fallbacks of this method read.
                        List<TravelCartOverview> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCartOverview>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList);
                        if (cachedResult != null)
                        {
                            // Cached hits return a success result whose second flag is true,
                            // whereas the delete success result in this class passes false in that
                            // position. The message text is a fixed English string, not a
                            // localized one.
                            return new Result<List<TravelCartOverview>>(true, true, cachedResult, "Retrieved cached Trips", FailureType.Default, null);
                        }

                        if (!serverOffline.IsOnline)
                        {
                            // Reached only on a cache miss while the server is offline. The
                            // server's own status message is passed through instead of a localized
                            // string.
                            return TripItineraryMapper.TripListResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                        }
                    }

                    // Looked up only after the cache checks, so a cache hit never needs the
                    // signed-in user or a session.
                    CurrentLoggedInUser currentUser = await this.GetCurrentLoggedInUser(true);
                    var serviceResponse = await this._tripServiceClient.GetItineraryTripList(currentUser.SessionUid,
                                                                                        includeFutureTrips,
                                                                                        includePastTrips,
                                                                                        daysToGoBack);
                    // This mapping is synchronous, unlike the awaited mappings in
                    // GetTripListDetails and GetFutureTripDetails, which also receive the
                    // attachment service client.
                    result = TripItineraryMapper.TripListResponseModelToSuccess(serviceResponse);
                }
                catch (OAuthException ex)
                {
                    // Catch clauses are tried in order and the first matching type wins, so the
                    // final Exception clause receives only what the specific clauses above it do
                    // not match. OAuth failures are the only kind mapped without being logged.
                    result = TripItineraryMapper.TripListResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    // Logged before mapping, so the details are recorded even though the caller
                    // only receives a result with a localized message.
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    this.LogServiceClientException(ex);
                    // Unlike the other clauses, this one passes the exception's own message
                    // instead of a localized string, and the failure type recorded is
                    // ServiceClientException.
                    result = TripItineraryMapper.TripListResponseModelToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // On a timeout the cached list is used whether or not getCached was set. The
                    // exception is logged only when no cached copy exists, so a timeout answered
                    // from the cache leaves no log entry.
                    List<TravelCartOverview> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCartOverview>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList);
                    if (cachedResult != null)
                    {
                        return new Result<List<TravelCartOverview>>(true, true, cachedResult, "Service call timed out, retrieved cached data", FailureType.Default, null);
                    }

                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TripListResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // Catches anything not matched above, including failures raised by the sign-in
                    // lookup, the cache read or the mapper inside the try block.
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // This read sits outside any try block, so an exception from the cache manager
                // here propagates to the caller instead of becoming a failure result.
                List<TravelCartOverview> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCartOverview>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList);
                if (cachedResult != null)
                {
                    return new Result<List<TravelCartOverview>>(true, true, cachedResult, "Retrieved cached Trip Itinerary List", FailureType.Default, null);
                }

                // The device is offline and no cached list exists, so the result is an Offline
                // failure carrying the localized device-offline message.
                result = TripItineraryMapper.TripListResponseModelToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }

            return result;
        }

        /// <summary>
        /// Returns full details for the single cart identified by cartGuids. That value both
        /// selects the cart on the service and suffixes the cache key. includeFilePayloads defaults
        /// to true and is forwarded.
        /// </summary>
        public async Task<Result<List<TravelCart>>> GetTripListDetails(Guid cartGuids,
                                                                       bool includeFilePayloads = true,
                                                                       bool getCached = false)
        {
            Result<List<TravelCart>> result = default;

            if (this.IsDeviceOnline())
            {
                try
                {
                    // Follows the same cache-first decision as GetTripList, but against this
                    // cart's own cache entry rather than the shared list entry.
                    ServerStatusConfig serverOffline = this.FetchServerConfig();
                    if (getCached || !serverOffline.IsOnline)
                    {
                        // The key suffix is the cart guid, so each cart's details have their own
                        // entry, apart from the lists that GetTripList and GetFutureTripDetails read.
                        List<TravelCart> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCart>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList, cartGuids.ToString());
                        if (cachedResult != null)
                        {
                            return new Result<List<TravelCart>>(true, true, cachedResult, "Retrieved cached Trips", FailureType.Default, null);
                        }

                        if (!serverOffline.IsOnline)
                        {
                            return TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                        }
                    }

                    // The service call takes its arguments in a different order from this method's
                    // parameters: the payload flag comes before the cart guid.
                    CurrentLoggedInUser currentUser = await this.GetCurrentLoggedInUser(true);
                    var serviceResponse = await this._tripServiceClient.GetTripListDetails(currentUser.SessionUid,
                                                                                           includeFilePayloads,
                                                                                           cartGuids);
                    // Awaited because the mapper receives the attachment service client along with
                    // the response.
                    result = await TripItineraryMapper.TripListDetailsResponseModelToSuccess(serviceResponse, this._attachmentServiceClient);
                }
                catch (OAuthException ex)
                {
                    result = TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // The timeout fallback reads the same per-cart entry as the cache check above.
                    // A hit is returned without logging the timeout.
                    List<TravelCart> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCart>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList, cartGuids.ToString());
                    if (cachedResult != null)
                    {
                        return new Result<List<TravelCart>>(true, true, cachedResult, "Service call timed out, retrieved cached data", FailureType.Default, null);
                    }

                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // While offline, only an entry stored for this exact cart guid can satisfy the
                // call. Entries for other carts or the unsuffixed list entry are not consulted.
                List<TravelCart> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCart>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList, cartGuids.ToString());
                if (cachedResult != null)
                {
                    return new Result<List<TravelCart>>(true, true, cachedResult, "Retrieved cached Trip Itinerary List", FailureType.Default, null);
                }

                result = TripItineraryMapper.TripListDetailsResponseModelToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }

            return result;
        }

        /// <summary>
        /// Returns summaries of upcoming trips. The service call takes only the session uid, so
        /// this method has no filter parameters besides getCached.
        /// </summary>
        public async Task<Result<List<TravelCartSummary>>> GetFutureTripDetails(bool getCached = false)
        {
            Result<List<TravelCartSummary>> result = default;

            if (this.IsDeviceOnline())
            {
                try
                {
                    // Follows the same cache-first decision as the other list reads, using the
                    // unsuffixed TripItineraryList key.
                    ServerStatusConfig serverOffline = this.FetchServerConfig();
                    if (getCached || !serverOffline.IsOnline)
                    {
                        // Reads the shared trip itinerary cache key as a List of
                        // TravelCartSummary, the second element type used with that key in this
                        // class.
                        List<TravelCartSummary> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCartSummary>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList);
                        if (cachedResult != null)
                        {
                            return new Result<List<TravelCartSummary>>(true, true, cachedResult, "Retrieved cached Trips", FailureType.Default, null);
                        }

                        if (!serverOffline.IsOnline)
                        {
                            return TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                        }
                    }

                    CurrentLoggedInUser currentUser = await this.GetCurrentLoggedInUser(true);
                    // Only the session uid is sent. The included trips are whatever the service
                    // returns for that session.
                    var serviceResponse = await this._tripServiceClient.GetFutureTripDetails(currentUser.SessionUid);
                    // Awaited, with the attachment service client passed in, as in
                    // GetTripListDetails.
                    var mappedResult = await TripItineraryMapper.FutureTripDetailsResponseModelToSuccess(serviceResponse, this._attachmentServiceClient);
                    result = mappedResult;
                }
                catch (OAuthException ex)
                {
                    result = TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // The timeout fallback deserializes the unsuffixed key as a list of
                    // TravelCartSummary, the same type the cache check above requests.
                    List<TravelCartSummary> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCartSummary>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList);
                    if (cachedResult != null)
                    {
                        return new Result<List<TravelCartSummary>>(true, true, cachedResult, "Service call timed out, retrieved cached data", FailureType.Default, null);
                    }

                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    this.LogServiceClientException(ex);
                    result = TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // The offline read uses the same key and type as the online cache check, so both
                // paths return the same stored summaries.
                List<TravelCartSummary> cachedResult = await this.CacheManager.GetStoredObject<List<TravelCartSummary>>(CacheStorageType.Local, CacheStorageKeyType.TripItineraryList);
                if (cachedResult != null)
                {
                    return new Result<List<TravelCartSummary>>(true, true, cachedResult, "Retrieved cached Trip Itinerary List", FailureType.Default, null);
                }

                result = TripItineraryMapper.FutureTripDetailsResponseModelToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }

            return result;
        }

        /// <summary>
        /// Returns the documents attached to one cart item. The cache entry is keyed by the cart
        /// guid and itemNumber, while the service call is addressed by cartId and itemNumber.
        /// </summary>
        public async Task<Result<List<AttachmentTravel>>> GetTripDocuments(Guid cartGuid,
                                                                          int cartId,
                                                                          int itemNumber,
                                                                          bool includeFilePayload,
                                                                          bool getCached = false)
        {
            // This method keeps no result variable: every branch, including each catch clause,
            // returns directly.
            if (this.IsDeviceOnline())
            {
                try
                {
                    ServerStatusConfig serverOffline = this.FetchServerConfig();
                    // For example, Guid.ToString() always gives 36 characters, so appending
                    // itemNumber directly cannot make two items collide: item 1 yields the guid
                    // followed by "1", and item 12 the guid followed by "12".
                    if (getCached || !serverOffline.IsOnline)
                    {
                        // The key suffix is the cart guid and itemNumber, so each item of a cart
                        // has its own entry under TripDocumentsList.
                        List<AttachmentTravel> cachedResult = await this.CacheManager.GetStoredObject<List<AttachmentTravel>>(CacheStorageType.Local, CacheStorageKeyType.TripDocumentsList, cartGuid.ToString() + itemNumber);
                        if (cachedResult != null)
                        {
                            return new Result<List<AttachmentTravel>>(true, true, cachedResult, "Retrieved cached Trip documents list", FailureType.Default, null);
                        }

                        if (!serverOffline.IsOnline)
                        {
                            return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                        }
                    }

                    // Reached on a cache miss with the server online, or when getCached is false
                    // and the server is online.
                    CurrentLoggedInUser currentUser = await this.GetCurrentLoggedInUser(true);
                    // The service is addressed by cartId and itemNumber. cartGuid is not sent and
                    // serves only the cache key and the mapper.
                    var serviceResponse = await this._tripServiceClient.GetTripDocuments(currentUser.SessionUid,
                                                                                         cartId,
                                                                                         itemNumber,
                                                                                         includeFilePayload);
                    // Awaited. The mapper receives the response, both cart identifiers and the
                    // attachment repository.
                    var result = await TripItineraryMapper.TripDocumentResponseToSuccess(serviceResponse, cartGuid, cartId, this._attachmentRepository);

                    // A null Data result is returned without writing to the cache, so any earlier
                    // cached document list for this item stays in place.
                    if (result.Data == null)
                    {
                        // Returns the mapped result unchanged, whatever its success flags say,
                        // without touching the cache.
                        return result;
                    }

                    // Written with a weekly expiry under the cart guid and itemNumber, so another
                    // item of the same cart keeps its own stored list.
                    await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.TripDocumentsList, CacheStoreExpiryTimeType.OneWeek, result.Data, cartGuid.ToString() + itemNumber);

                    // Returned after the cache write completes, so a failure inside InsertObject
                    // is caught by the clauses below and turned into a failure result.
                    return result;
                }
                catch (OAuthException ex)
                {
                    return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // Unlike the three trip list reads, a timeout here returns a failure
                    // immediately, without consulting the cached document list.
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // Offline reads use the same cart-guid and item key that the online path writes.
                List<AttachmentTravel> offlineCache = await this.CacheManager.GetStoredObject<List<AttachmentTravel>>(CacheStorageType.Local, CacheStorageKeyType.TripDocumentsList, cartGuid.ToString() + itemNumber);
                if (offlineCache != null)
                {
                    return new Result<List<AttachmentTravel>>(true, true, offlineCache, "Retrieved cached Trip document list", FailureType.Default, null);
                }

                // The device is offline and no document list is stored for this cart guid and
                // item, so the result is an Offline failure with the localized message.
                return TripItineraryMapper.TripDocumentResponseToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Uploads one file as a trip document and maps the service response into an integer
        /// result. fileStream is handed straight to the service client and is never disposed in
        /// this method, so the caller keeps ownership of it.
        /// </summary>
        public async Task<ResultPrimitive<int>> AddTripDocument(Guid cartGuid,
                                              int cartId,
                                              int itemNumber,
                                              short attachmentTypeId,
                                              FileStream fileStream)
        {
            // No cache is involved, so when the device is offline the only outcome is an Offline
            // failure.
            if (this.IsDeviceOnline())
            {
                try
                {
                    ServerStatusConfig serverOffline = this.FetchServerConfig();

                    // When the server is reported offline, the upload stops here, before the
                    // sign-in lookup or any use of the stream, and the server's status message is
                    // returned.
                    if (!serverOffline.IsOnline)
                    {
                        if (!serverOffline.IsOnline)
                        {
                            return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                        }
                    }

                    CurrentLoggedInUser currentUser = await this.GetCurrentLoggedInUser(true);
                    // Both cartGuid and cartId are sent, together with itemNumber and
                    // attachmentTypeId.
                    var serviceResponse = await this._tripServiceClient.AddTripDocument(currentUser.SessionUid,
                                                                                        cartGuid,
                                                                                        cartId,
                                                                                        itemNumber,
                                                                                        attachmentTypeId,
                                                                                        fileStream);
                    // No cache entry is touched here. The TripDocumentsList entry for this item
                    // changes only when GetTripDocuments next completes an online read that yields
                    // data.
                    var result = TripItineraryMapper.AddAttachmentResponseModelToSuccess(serviceResponse);

                    return result;
                }
                catch (OAuthException ex)
                {
                    return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return TripItineraryMapper.AddAttachmentResponseModelToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        public async Task<ResultBase> DeleteTripDocument(Guid cartGuid,
                                                         int cartId,
                                                         int itemNumber,
                                                         int attachmentId)
        {
            if (this.IsDeviceOnline())
            {
                try
                {
                    ServerStatusConfig serverOffline = this.FetchServerConfig();

                    if (!serverOffline.IsOnline)
                    {
                        if (!serverOffline.IsOnline)
                        {
                            return BaseMapper.GenericResultToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                        }
                    }

                    CurrentLoggedInUser currentUser = await this.GetCurrentLoggedInUser(true);
                    // Nothing from this call is used. Reaching the next line without an exception
                    // is what counts as success.
                    await this._tripServiceClient.DeleteDocument(currentUser.SessionUid,
                                                                  cartGuid,
                                                                  cartId,
                                                                  itemNumber,
                                                                  attachmentId);

                    // Built directly rather than through BaseMapper, with false as the second
                    // flag, whereas the cached returns elsewhere in this class pass true.
                    return new ResultBase(true, false, "Successfully deleted document", FailureType.Default, null);
                }
                catch (OAuthException ex)
                {
                    return BaseMapper.GenericResultToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    this.LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    this.LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    this.LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    this.LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    this.LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    this.LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // The device is offline, and deletes are never queued, so the call simply fails
                // with the localized device-offline message.
                return BaseMapper.GenericResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Returns transfer updates for one item of a cart. They are cached per item under the
        /// TransferUpdates key and stored with a one-week expiry after each successful online read.
        /// </summary>
        public async Task<Result<List<TransferUpdate>>> GetTransferUpdates(Guid cartGuid,
                                                                           int itemNumber,
                                                                           bool getCached = false)
        {
            // The same connectivity split as the other reads: when offline, only the per-item
            // cache entry can answer.
            if (this.IsDeviceOnline())
            {
                try
                {
                    ServerStatusConfig serverOffline = this.FetchServerConfig();
                    if (getCached || !serverOffline.IsOnline)
                    {
                        // The key suffix joins the guid and the item number with a hyphen. For
                        // item 3 it is the 36-character guid string followed by "-3". This differs
                        // from the document key format, which has no separator.
                        List<TransferUpdate> cachedResult = await this.CacheManager.GetStoredObject<List<TransferUpdate>>(CacheStorageType.Local, CacheStorageKeyType.TransferUpdates, string.Format("{0}-{1}", cartGuid, itemNumber));
                        if (cachedResult != null)
                        {
                            return new Result<List<TransferUpdate>>(true, true, cachedResult, "Retrieved cached transfer updates", FailureType.Default, null);
                        }

                        if (!serverOffline.IsOnline)
                        {
                            return TripItineraryMapper.TransferUpdateListToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                        }
                    }

                    CurrentLoggedInUser currentUser = await this.GetCurrentLoggedInUser(true);
                    var serviceResponse = await this._tripServiceClient.GetTransferUpdates(currentUser.SessionUid,
                                                                                   cartGuid,
                                                                                   itemNumber);
                    // Synchronous mapping that needs none of the attachment collaborators.
                    var result = TripItineraryMapper.TransferUpdateListToSuccess(serviceResponse);

                    // A null Data result skips the cache write, so any earlier entry for this item
                    // stays in place and the mapped result is returned as is.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    // Written under the same hyphenated key that the cache check and the offline
                    // branch read, with a one-week expiry.
                    await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.TransferUpdates, CacheStoreExpiryTimeType.OneWeek, result.Data, string.Format("{0}-{1}", cartGuid, itemNumber));

                    return result;
                }
                catch (OAuthException ex)
                {
                    return TripItineraryMapper.TransferUpdateListToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TransferUpdateListToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TransferUpdateListToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TransferUpdateListToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TransferUpdateListToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // As with trip documents, a timeout returns a failure without reading the
                    // cached updates.
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TransferUpdateListToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    this.LogServiceClientException(ex);
                    return TripItineraryMapper.TransferUpdateListToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // Uses the hyphenated key, so only updates stored earlier by a successful online
                // read for this cart and item can be found here.
                List<TransferUpdate> offlineCache = await this.CacheManager.GetStoredObject<List<TransferUpdate>>(CacheStorageType.Local, CacheStorageKeyType.TransferUpdates, string.Format("{0}-{1}", cartGuid, itemNumber));
                if (offlineCache != null)
                {
                    return new Result<List<TransferUpdate>>(true, true, offlineCache, "Retrieved cached Transfer Update List", FailureType.Default, null);
                }

                // The device is offline and no cached updates exist for this item, so the result
                // is an Offline failure with the localized message.
                return TripItineraryMapper.TransferUpdateListToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }
    }
}
