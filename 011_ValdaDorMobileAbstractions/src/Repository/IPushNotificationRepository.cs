/*
 * Declares push operations in Platform types: grouped messages with getCached defaulting to false,
 * marking a whole PushNotificationGroup read, and registration. Only deregistration returns a bare
 * Task and needs the session id and push token from the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Push notification messages, read state and device registration.
    /// </summary>
    public interface IPushNotificationRepository
    {
        Task<Result<List<PushNotificationGroup>>> GetGroupedMessages(bool getCached = false);
        Task<ResultBase> MarkMessageAsRead(PushNotificationGroup pushGroup);
        Task<ResultBase> RegisterForPushNotifications();
        Task DeregisterFromPushNotifications(Guid sessionUid, string pushToken);
    }
}
