/*
 * Synchronises app data and supplies dashboard statistics, turning service errors into failure
 * results. SyncApp requires connectivity and checks the server status returned by
 * FetchServerConfig. It then loads the logged-in user, reads the last sync details from the local
 * cache, and asks the profile repository to sync passports and visas. GetDashboard keeps a local
 * cache entry under DashboardStatistics and falls back to it when asked to, when the server
 * reports offline, after a service timeout, and when the device is offline; it writes a fresh copy
 * after each fetch that returns data. Both methods use the base class's cache manager and
 * current-user lookup.
 */
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Login;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Misc;
using ValdaDor.Mobile.Platform.Models.DataModels.Sync;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;

namespace ValdaDor.Mobile.Repository.Repository.Home
{
    /// <summary>
    ///     Home repository
    /// </summary>
    public class HomeRepository : RepositoryBase, IHomeRepository
    {
        /// <summary>
        /// Service client used only by GetDashboard to fetch the statistics.
        /// </summary>
        private readonly IHomeServiceClient _homeServiceClient;
        /// <summary>
        /// Repository that SyncApp delegates the passport and visa sync to; it is called last,
        /// after the current user has been loaded.
        /// </summary>
        private readonly IMyProfileRepository _myProfileRepository;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="cacheManager"></param>
        /// <param name="homeServiceClient"></param>
        /// <param name="myProfileRepository"></param>
        public HomeRepository(ICacheManager cacheManager, IHomeServiceClient homeServiceClient, IMyProfileRepository myProfileRepository) : base(cacheManager)
        {
            _homeServiceClient = homeServiceClient;
            _myProfileRepository = myProfileRepository;
        }

        /// <summary>
        ///     Manages synchronisation of application details
        /// </summary>
        /// <returns></returns>
        public async Task<ResultBase> SyncApp()
        {
            #region Check Device is Online

            // Unlike GetDashboard, SyncApp has no cached fallback, so an offline device ends the
            // sync at once.
            if (!IsDeviceOnline())
            {
                //Can not sync if not online
                return HomeMapper.CheckSyncToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }

            #endregion

            try
            {
                // FetchServerConfig is called without await; its result supplies IsOnline and the
                // Message used as failure text when the server is offline.
                var serverOffline = FetchServerConfig();

                // When the server reports offline, a ServerOfflineException failure carrying the
                // server's message is returned, built by the dashboard mapper, and the user and
                // profile steps below are skipped.
                if (!serverOffline.IsOnline)
                    if (!serverOffline.IsOnline) return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);


                // Awaited before the profile sync so that the current user is loaded before the
                // passports and visas are synced.
                await GetCurrentLoggedInUser(true);

                var lastSyncDetails = await CacheManager.GetStoredObject<LastSyncDetails>(CacheStorageType.Local, CacheStorageKeyType.LastSyncDetails);

                await _myProfileRepository.SyncUserPassportsAndVisas();
            }
            catch (OAuthException e)
            {
                // As in the other repositories, OAuth failures are mapped without being logged.
                return HomeMapper.CheckSyncToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
            }
            catch (ClientException e)
            {
                LogServiceClientException(e);
                return HomeMapper.CheckSyncToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
            }
            catch (ServerException e)
            {
                LogServiceClientException(e);
                return HomeMapper.CheckSyncToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
            }
            catch (ServiceClientException e)
            {
                LogServiceClientException(e);
                return HomeMapper.CheckSyncToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
            }
            catch (ServerOfflineException e)
            {
                LogServiceClientException(e);
                // A server-offline exception is mapped to the ServiceClientException type and
                // keeps its own message rather than a localized text.
                return HomeMapper.CheckSyncToFailure(FailureType.ServiceClientException, e, e.Message);
            }
            catch (ServiceTimeoutException e)
            {
                LogServiceClientException(e);
                return HomeMapper.CheckSyncToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
            }

            // Reached only when every step in the try block completes without throwing; exceptions
            // of types other than the six caught above are not handled here and propagate to the
            // caller.
            return new ResultBase(false, false, "");
        }

        /// <summary>
        ///     GetDashboard
        /// </summary>
        /// <returns></returns>
        public async Task<Result<DashboardDetails>> GetDashboard(bool getCached = false)
        {
            #region Check Device is Online

            // When the device is offline this whole block is skipped, and the cached dashboard, if
            // any, is returned from the end of the method.
            if (IsDeviceOnline())
            {
                try
                {
                    // The server status decides whether the cache is consulted before any network
                    // call.
                    var serverOffline = FetchServerConfig();

                    //Check Cache
                    if (getCached || !serverOffline.IsOnline)
                    {
                        // Example: getCached true with a stored entry returns it at once;
                        // getCached true with no entry falls through to a live fetch; a server
                        // that reports offline with no entry returns a failure.
                        var cached = await CacheManager.GetStoredObject<DashboardDetails>(CacheStorageType.Local, CacheStorageKeyType.DashboardStatistics);

                        if (cached != null) return new Result<DashboardDetails>(true, true, cached, "Retrieved cached dashboard");

                        // Only the server-offline case stops here, so a getCached request that
                        // finds the cache empty continues to the service call.
                        if (!serverOffline.IsOnline) return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                    }

                    // The user's access token is sent both as the call argument and inside the
                    // request model, together with the company and user IDs.
                    var currentUser = await GetCurrentLoggedInUser(true);

                    var serviceResponse = await _homeServiceClient.GetDashboardStatistics(currentUser.AccessToken.Token,
                        new DashboardStatisticsRequestModel
                        {
                            CompanyID = currentUser.Company.Id, Token = currentUser.AccessToken.Token, UserID = currentUser.User.Id
                        });

                    var mappedServiceResponse = HomeMapper.GetDashboardStatisticsResponseModelToSuccess(serviceResponse);

                    // A mapped response with null Data is returned without touching the cache, so
                    // it never overwrites an earlier cached dashboard.
                    if (mappedServiceResponse.Data == null)
                    {
                        return mappedServiceResponse;
                    }

                    // Stored for one week in local storage under the same key that the cache reads
                    // use, so later getCached, timeout or offline calls can return it.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.DashboardStatistics, CacheStoreExpiryTimeType.OneWeek, mappedServiceResponse.Data);

                    return mappedServiceResponse;
                }
                catch (OAuthException e)
                {
                    return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException e)
                {
                    LogServiceClientException(e);
                    return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException e)
                {
                    LogServiceClientException(e);
                    return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException e)
                {
                    LogServiceClientException(e);
                    return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException e)
                {
                    LogServiceClientException(e);
                    return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.ServiceClientException, e, e.Message);
                }
                catch (ServiceTimeoutException e)
                {
                    // A timeout falls back to the cached dashboard and returns it with a timeout
                    // message; the exception is logged and a failure returned only when no cached
                    // copy exists.
                    var serviceTimeoutCached = await CacheManager.GetStoredObject<DashboardDetails>(CacheStorageType.Local, CacheStorageKeyType.DashboardStatistics);

                    if (serviceTimeoutCached != null) return new Result<DashboardDetails>(true, true, serviceTimeoutCached, "Service call timed out, retrieved cached data");

                    LogServiceClientException(e);
                    return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception e)
                {
                    LogServiceClientException(e);
                    return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            #endregion

            // Offline path: returns the cached dashboard if one is present, otherwise an Offline
            // failure with no exception and the localized device-offline message.
            var offlineCached = await CacheManager.GetStoredObject<DashboardDetails>(CacheStorageType.Local, CacheStorageKeyType.DashboardStatistics);

            if (offlineCached != null) return new Result<DashboardDetails>(true, true, offlineCached, "Device offline, Retrieved cached data");

            return HomeMapper.GetDashboardStatisticsResponseModelToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
