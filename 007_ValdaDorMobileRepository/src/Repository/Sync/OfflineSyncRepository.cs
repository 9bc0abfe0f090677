/*
 * Retries the push-notification read marks that were queued locally while the app could not reach
 * the server. After the device and server checks, it loads the stored PushNotificationSync record
 * and replays each queued group through the push notification repository's MarkMessageAsRead. It
 * keeps only the groups that failed. It then deletes the record if nothing is left, or writes it
 * back permanently with the leftover groups, the new count and the sync time, so a later call
 * retries only what is still pending.
 */
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Sync;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Repository.Base;

namespace ValdaDor.Mobile.Repository.Repository.Sync
{
    public class OfflineSyncRepository : RepositoryBase, IOfflineSyncRepository
    {
        private readonly IPushNotificationRepository _pushNotificationRepository;

        public OfflineSyncRepository(Abstractions.Cache.ICacheManager cacheManager, IPushNotificationRepository pushNotificationRepository) : base(cacheManager)
        {
            _pushNotificationRepository = pushNotificationRepository;
        }

        /// <summary>
        /// Every path returns FailureType.CustomMessageException; success is carried only by the first
        /// ResultBase flag.
        /// </summary>
        public async Task<ResultBase> SyncOfflineNotifications()
        {
            if (!IsDeviceOnline())
            {
                return new ResultBase(false, false, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline), FailureType.CustomMessageException);
            }

            var serverStatus = FetchServerConfig();
            if (!serverStatus.IsOnline)
            {
                return new ResultBase(false, false, serverStatus.Message, FailureType.CustomMessageException);
            }

            var notificationSyncList = await CacheManager.GetStoredObject<PushNotificationSync>(CacheStorageType.Local, CacheStorageKeyType.PushNotificationsOfflineSyncList);
            // A missing record means nothing was queued, so the call reports success with the
            // up-to-date message.
            if (notificationSyncList == null)
            {
                return new ResultBase(true, false, LocalizationHelper.Localize(LocalizationKey.RepositorySyncUpToDate), FailureType.CustomMessageException);
            }

            var notSynced = new System.Collections.Generic.List<Platform.Models.DataModels.PushNotifications.PushNotificationGroup>();

            foreach (var group in notificationSyncList.ItemsToSync)
            {
                // Groups are sent one at a time, and a failed group does not stop the remaining
                // groups from being tried.
                var result = await _pushNotificationRepository.MarkMessageAsRead(group);
                if (result.HasFailed)
                {
                    notSynced.Add(group);
                }
            }

            notificationSyncList.ItemsToSync = notSynced;
            // Count totals notifications, not groups: two leftover groups holding 3 and 2
            // notifications give Count 5, while the partial-sync message reports 2.
            notificationSyncList.Count = notSynced.Sum(x => x.Notifications.Count);
            notificationSyncList.HasNeverSynced = false;
            notificationSyncList.LastSync = System.DateTimeOffset.UtcNow;

            // Removing the record instead of storing an empty one makes the next call take the
            // null branch above and report up to date.
            if (notSynced.Count < 1)
            {
                await CacheManager.RemoveObject(CacheStorageType.Local, CacheStorageKeyType.PushNotificationsOfflineSyncList);
                return new ResultBase(true, false, $"All messages {LocalizationHelper.Localize(LocalizationKey.RepositorySyncCompletedSuccessfully)}", FailureType.CustomMessageException);
            }

            await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.PushNotificationsOfflineSyncList, CacheStoreExpiryTimeType.Permanent, notificationSyncList);
            // The false success flag tells the caller that some groups remain queued for a later
            // retry.
            return new ResultBase(false, false, $"{notSynced.Count} message(s) {LocalizationHelper.Localize(LocalizationKey.RepositorySyncPartialSync)}", FailureType.CustomMessageException);
        }
    }
}
