/*
 * Keeps the device's push-notification message groups, read state and device registration in step
 * between a local cache and a remote service. It chooses between the two by device connectivity
 * and a server status check. Message lists come from the service when it can be reached and fall
 * back to cached copies when the device or server is offline or a call times out. Read marks are
 * written into the cached group list at once; when the device or server is offline they are also
 * merged, by category and Id, into a separate offline sync list. Registration sends device details
 * and the push token under the logged-in user's session and caches the outcome, and exceptions
 * raised inside each try block become typed failure results with localized messages.
 */
using Plugin.PushNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Sync;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Services.Models.PushNotifications;
using Xamarin.Essentials;
using ValdaDor.Shared.ServiceClient.Exceptions;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login;

namespace ValdaDor.Mobile.Repository.Repository.PushNotifications
{
    /// <summary>
    /// Connectivity checks, server status, the current user, the cache manager and exception
    /// logging all come from RepositoryBase. This class adds only the service client and the cache
    /// keys it reads and writes.
    /// </summary>
    public class PushNotificationRepository : RepositoryBase, IPushNotificationRepository
    {
        /// <summary>
        /// Every remote call in this class goes through this client and is keyed by the current
        /// session's SessionUid.
        /// </summary>
        private readonly IPushNotificationServiceClient _pushNotificationServiceClient;

        /// <summary>
        /// The cache manager is handed to the base class and used here through its CacheManager
        /// property.
        /// </summary>
        public PushNotificationRepository(ICacheManager cacheManager, IPushNotificationServiceClient pushNotificationServiceClient) : base(cacheManager)
        {
            _pushNotificationServiceClient = pushNotificationServiceClient;
        }

        /// <summary>
        /// The result comes from one of three sources: the cached list, a fresh service call, or a
        /// failure. With the device offline, only the cache is tried. With it online, the cache is
        /// tried first when getCached is true or the server reports itself offline. Otherwise the
        /// service is called and its mapped result is cached for twelve hours.
        /// </summary>
        public async Task<Result<List<PushNotificationGroup>>> GetGroupedMessages(bool getCached = false)
        {
            if (this.IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // Cases: getCached true and server online with no cache falls through to the
                    // service call; server offline with no cache returns a ServerOfflineException
                    // failure; a cache hit returns the cache in either case.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached = await this.CacheManager.GetStoredObject<List<PushNotificationGroup>>(CacheStorageType.Local, CacheStorageKeyType.PushNotificationMessageList);
                        if (cached != null)
                            return new Result<List<PushNotificationGroup>>(true, true, cached, "Retrieved cached Push Notifications");
                        if (!serverOffline.IsOnline)
                            return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                    }
                    // The session of the logged-in user identifies whose messages the service
                    // returns.
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _pushNotificationServiceClient.GetMessageList(currentUser.SessionUid);
                    var result = PushNotificationMapper.GetMessageListResponseListToSuccess(serviceResponse);

                    // A mapped result with no data is returned as it is and is not cached, so any
                    // earlier cached list is left in place.
                    if (result.Data == null)
                    {
                        return result;
                    }

                    await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.PushNotificationMessageList, CacheStoreExpiryTimeType.TwelveHours,result.Data);
                    return result;
                }
                catch (OAuthException e)
                {
                    return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException e)
                {
                    this.LogServiceClientException(e);
                    return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException e)
                {
                    this.LogServiceClientException(e);
                    return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException e)
                {
                    this.LogServiceClientException(e);
                    return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException e) 
                {
                    this.LogServiceClientException(e);
                    return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.ServiceClientException, e, e.Message);
                }
                catch (ServiceTimeoutException e)
                {
                    var cached =
                    await this.CacheManager.GetStoredObject<List<PushNotificationGroup>>(CacheStorageType.Local, CacheStorageKeyType.PushNotificationMessageList);
                    if (cached != null)
                        return new Result<List<PushNotificationGroup>>(true, true, cached, "Service call timed out, retrieved cached data");

                    this.LogServiceClientException(e);
                    return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception e)
                {
                    this.LogServiceClientException(e);
                    return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // This is reached only when the device is offline, since every path in the online
            // block returns.
            var offlineCache =
                await this.CacheManager.GetStoredObject<List<PushNotificationGroup>>(CacheStorageType.Local, CacheStorageKeyType.PushNotificationMessageList);
            if (offlineCache != null)
                return new Result<List<PushNotificationGroup>>(true, true, offlineCache, "Retrieved cached Push Message Group");

            return PushNotificationMapper.GetMessageListResponseListToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Saves the read state of one group. The cached list and the server status are read before
        /// the connectivity check. The result is (true, false) on every success path, whether the
        /// change went to the server or only into the offline sync list.
        /// </summary>
        public async Task<ResultBase> MarkMessageAsRead(PushNotificationGroup pushGroup)
        {
            // Every notification in the group flagged as read is taken, not only those changed by
            // this call. For example, a group with four notifications, two read, yields two, and
            // both are sent or queued.
            var readNotifications = pushGroup.Notifications.Where(x => x.IsRead == true).ToList();

            var serverOffline = FetchServerConfig();
            // The cached list is loaded outside the try block, so an exception from this read is
            // not caught by the handlers below.
            var cached = await CacheManager.GetStoredObject<List<PushNotificationGroup>>(CacheStorageType.Local, CacheStorageKeyType.PushNotificationMessageList);
            if (this.IsDeviceOnline())
            {
                try
                {
                    // Add Notification Change to Group Cache
                    if (cached == null)
                        cached = new List<PushNotificationGroup>();

                    // Groups are matched by category type. If the cached list has no group of this
                    // category, the list is not rewritten and only the sync or server step below
                    // applies.
                    var onlineGroupIndex = cached.FindIndex(x => x.Category.Type == pushGroup.Category.Type);
                    if (onlineGroupIndex > -1)
                    {
                        // The whole cached group is replaced by the caller's object, so its
                        // notifications and their read flags become the cached state.
                        cached[onlineGroupIndex] = pushGroup;

                        // This write happens before the server branch, so the local read state
                        // stays cached even when the server call below throws.
                        await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.PushNotificationMessageList, CacheStoreExpiryTimeType.TwelveHours, cached);
                    }

                    // If Server Offline Add to Offline Sync
                    if (!serverOffline.IsOnline)
                    {
                        var serverOfflineMessages = await CacheManager.GetStoredObject<PushNotificationSync>(CacheStorageType.Local, CacheStorageKeyType.PushNotificationsOfflineSyncList);
                        if (serverOfflineMessages == null)
                        {
                            serverOfflineMessages = new PushNotificationSync();
                            // A newly created sync list is flagged HasNeverSynced before anything
                            // is added to it.
                            serverOfflineMessages.HasNeverSynced = true;
                        }

                        // Sync groups are matched by category type. When none exists, a new group
                        // of that category is queued, holding only the read notifications below.
                        var syncGroup = serverOfflineMessages.ItemsToSync.FirstOrDefault(x => x.Category.Type == pushGroup.Category.Type);
                        var syncGroupExists = true;
                        if (syncGroup == null)
                        {
                            syncGroupExists = false;
                            syncGroup = new PushNotificationGroup { Category = pushGroup.Category };
                        }

                        // Read notifications are merged in by Id, so marking the same message
                        // twice queues it only once.
                        foreach (var notification in readNotifications)
                        {
                            if (syncGroup.Notifications.Any(x => x.Id == notification.Id))
                            {
                                continue;
                            }

                            syncGroup.Notifications.Add(notification);
                        }

                        if (!syncGroupExists)
                        {
                            serverOfflineMessages.ItemsToSync.Add(syncGroup);
                        }

                        // Count is recomputed over all queued groups rather than incremented. For
                        // example, groups holding 3 and 2 notifications give a Count of 5, and a
                        // duplicate Id skipped above leaves it unchanged.
                        serverOfflineMessages.Count = serverOfflineMessages.ItemsToSync.Sum(x => x.Notifications.Count);

                        await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.PushNotificationsOfflineSyncList, CacheStoreExpiryTimeType.TwelveHours, serverOfflineMessages);

                        return new ResultBase(true, false, "Marked as read Locally. Added to Offline sync");
                    }
                    
                    else // Attempt Server Call to Update
                    {
                        var currentUser = await GetCurrentLoggedInUser();
                        
                        // Only the Ids of the read notifications are sent. The offline sync list
                        // is not read or changed on this path.
                        await this._pushNotificationServiceClient.UpdateNotificationStatus(currentUser.SessionUid, readNotifications.Select(x => x.Id).ToList());

                        return new ResultBase(true, false, "Message has been successfully read");
                    }
                }
                catch (OAuthException e)
                {
                    return BaseMapper.GenericResultToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, e, e.Message);
                }
                catch (ServiceTimeoutException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            
            else // Add Notification Change to Group Cache for Offline
            {
                // With the device offline, the steps are the same as for a server that is offline:
                // update the cached group when its category exists, then merge the read
                // notifications by Id into the offline sync list.
                if (cached == null)
                    cached = new List<PushNotificationGroup>();

                var groupIndex = cached.FindIndex(x => x.Category.Type == pushGroup.Category.Type);
                if (groupIndex > -1)
                {
                    cached[groupIndex] = pushGroup;

                    await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.PushNotificationMessageList, CacheStoreExpiryTimeType.TwelveHours, cached);
                }

                var offlineMessages = await CacheManager.GetStoredObject<PushNotificationSync>(CacheStorageType.Local, CacheStorageKeyType.PushNotificationsOfflineSyncList);
                if (offlineMessages == null)
                {
                    offlineMessages = new PushNotificationSync();
                    offlineMessages.HasNeverSynced = true;
                }

                var offlineSyncGroup = offlineMessages.ItemsToSync.FirstOrDefault(x => x.Category.Type == pushGroup.Category.Type);
                var offlineSyncGroupExists = true;
                if (offlineSyncGroup == null)
                {
                    offlineSyncGroupExists = false;
                    offlineSyncGroup = new PushNotificationGroup { Category = pushGroup.Category };
                }

                foreach (var notification in readNotifications)
                {
                    if (offlineSyncGroup.Notifications.Any(x => x.Id == notification.Id))
                    {
                        continue;
                    }

                    offlineSyncGroup.Notifications.Add(notification);
                }

                if (!offlineSyncGroupExists)
                {
                    offlineMessages.ItemsToSync.Add(offlineSyncGroup);
                }

                // As in the server-offline path, Count is recomputed as the sum of notifications
                // across all queued groups.
                offlineMessages.Count = offlineMessages.ItemsToSync.Sum(x => x.Notifications.Count);

                await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.PushNotificationsOfflineSyncList, CacheStoreExpiryTimeType.TwelveHours, offlineMessages);

                return new ResultBase(true, false, "Marked as read Locally. Added to Offline sync");
            }
        }

        /// <summary>
        /// Succeeds only if the device and server are online, the platform push token is non-empty
        /// and the service returns a device id greater than zero. Any other path that gets past the
        /// server check without an exception yields the localized push failure result.
        /// </summary>
        public async Task<ResultBase> RegisterForPushNotifications()
        {
            if (this.IsDeviceOnline())
            {
                try
                {
                    var serverOffline = this.FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);

                    ResultBase pushResult = null;
                    var currentUser = await GetCurrentLoggedInUser();
                    // DeviceOs joins the platform name and the version string with no separator,
                    // e.g. "Android" and "10" give "Android10". Any platform other than iOS is
                    // reported as Android.
                    var userDevice = new UserDevice
                    {
                        DeviceModel = DeviceInfo.Name,
                        DeviceOs = DeviceInfo.Platform + DeviceInfo.VersionString,
                        AppVersion = AppInfo.VersionString,
                        PushToken = CrossPushNotification.Current.Token,
                        Platform = DeviceInfo.Platform == DevicePlatform.iOS ? Services.Models.Enums.PlatformType.iOS : Services.Models.Enums.PlatformType.Android
                    };

                    // With an empty or null token no service call is made, pushResult stays null,
                    // and the else branch below returns the localized failure.
                    if (!string.IsNullOrEmpty(userDevice.PushToken))
                    {
                        var deviceId = await _pushNotificationServiceClient.RegisterForPushNotifications(currentUser.SessionUid, userDevice);

                        // The returned id is stored on the user even when it is 0 or less.
                        // RegisteredForPushNotifications then records whether the id was positive.
                        currentUser.DeviceRegistrationId = deviceId;
                        pushResult = deviceId > 0 ?
                            new ResultBase(true, false, "Device has been registered") :
                            new ResultBase(false, false, "Device failed to register");

                        currentUser.RegisteredForPushNotifications = pushResult.IsSuccess;
                    }

                    if (pushResult != null && pushResult.IsSuccess)
                    {
                        // The device details are kept for one week and the updated user for one
                        // month. Both are written only on success, so changes made to currentUser
                        // on a failed registration are not cached.
                        await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentPushNotificationDetails, CacheStoreExpiryTimeType.OneWeek, userDevice);
                        await this.CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser, CacheStoreExpiryTimeType.OneMonth, currentUser);
                    }

                    else
                        pushResult = new ResultBase(false, false, LocalizationHelper.Localize(LocalizationKey.RepositoryPushNotificationFailureMessage));

                    return pushResult;
                }
                catch (OAuthException e)
                {
                    return BaseMapper.GenericResultToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception e)
                {
                    this.LogServiceClientException(e);
                    return BaseMapper.GenericResultToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            // Reached only when the device is offline.
            return BaseMapper.GenericResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Returns no result. The plugin's local unregistration runs before the service call, so
        /// the device is unregistered locally even if the service call then throws. Every exception
        /// inside the try block ends the call without being rethrown.
        /// </summary>
        public async Task DeregisterFromPushNotifications(Guid sessionUid, string pushToken)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // When the server reports itself offline, neither the local unregistration nor
                    // the service call runs.
                    if (!serverOffline.IsOnline)
                    {
                        BaseMapper.GenericResultToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);
                        return;
                    }

                    CrossPushNotification.Current.UnregisterForPushNotifications();

                    await _pushNotificationServiceClient.DeregisterFromPushNotifications(sessionUid, pushToken);
                }
                catch (OAuthException e)
                {
                    BaseMapper.GenericResultToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                    return;
                }
                catch (ClientException e)
                {
                    this.LogServiceClientException(e);
                    BaseMapper.GenericResultToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                    return;
                }
                catch (ServerException e)
                {
                    this.LogServiceClientException(e);
                    BaseMapper.GenericResultToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                    return;
                }
                catch (ServiceClientException e)
                {
                    this.LogServiceClientException(e);
                    BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                    return;
                }
                catch (ServiceTimeoutException e)
                {
                    this.LogServiceClientException(e);
                    BaseMapper.GenericResultToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                    return;
                }
                catch (Exception e)
                {
                    this.LogServiceClientException(e);
                    BaseMapper.GenericResultToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                    return;
                }
            }
            BaseMapper.GenericResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
