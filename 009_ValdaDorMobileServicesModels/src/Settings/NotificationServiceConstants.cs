/*
 * Builds relative paths for the notification service, each starting with "Notification/api"; the
 * methods only join strings and the caller sends the request.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Settings
{
    /// <summary>
    /// Paths of the notification service: device registration for push and the user's inbox.
    /// </summary>
    public static class NotificationServiceConstants
    {
        private static readonly string _servicePath = "Notification/api";

        public static string RegisterForPushNotifications()
        {
            return _servicePath + "/Push/Register";
        }

        public static string DeregisterFromPushNotifications(string pushToken)
        {
            // A null token is sent as an empty value, and characters such as '+', '/' or ':' in a
            // token are percent-encoded so the query carries it whole.
            return $"{_servicePath}/Push/Deregister?pushToken={Uri.EscapeDataString(pushToken ?? string.Empty)}";
        }

        public static string GetPushNotificationList()
        {
            return _servicePath + "/Push/List";
        }

        public static string PushNotificationMarkAsRead()
        {
            return _servicePath + "/Push/MarkAsRead";
        }
    }
}
