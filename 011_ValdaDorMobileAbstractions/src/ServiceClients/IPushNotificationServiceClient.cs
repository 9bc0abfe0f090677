/*
 * Declares push REST calls, each taking the session Guid first. Registration sends a UserDevice
 * and returns an int, and read status is updated for a list of push ids at once and returns a
 * bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.PushNotifications;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for device registration and push notification messages.
    /// </summary>
    public interface IPushNotificationServiceClient
    {
        Task<int> RegisterForPushNotifications(Guid sessionUid, UserDevice request);
        Task DeregisterFromPushNotifications(Guid sessionUid, string pushToken);
        Task<List<PushNotification>> GetMessageList(Guid sessionUid);
        Task<bool> UpdateNotificationStatus(Guid sessionUid, List<int> pushIds);
    }
}
