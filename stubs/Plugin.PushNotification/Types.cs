// Stands in for the notification channel, category, action, event and handler types of the push
// notification plugin (Plugin.PushNotification), as the Android head and the app use them.
using System;
using System.Collections.Generic;
using Android.App;

namespace Plugin.PushNotification
{
    /// <summary>
    /// Holds only Default, while the plugin's own enum has more action types, such as Foreground
    /// and Destructive.
    /// </summary>
    public enum NotificationActionType
    {
        Default
    }

    public class NotificationChannelProps
    {
        public NotificationChannelProps(string channelId, string channelName, NotificationImportance importance = NotificationImportance.Default)
        {
            ChannelId = channelId;
            ChannelName = channelName;
            Importance = importance;
        }

        public string ChannelId { get; }

        public string ChannelName { get; }

        public NotificationImportance Importance { get; }
    }

    public class NotificationUserAction
    {
        public NotificationUserAction(string id, string title, NotificationActionType type = NotificationActionType.Default)
        {
            Id = id;
            Title = title;
            Type = type;
        }

        public string Id { get; }

        public string Title { get; }

        public NotificationActionType Type { get; }
    }

    public class NotificationUserCategory
    {
        public NotificationUserCategory(string category, List<NotificationUserAction> actions)
        {
            Category = category;
            Actions = actions;
        }

        public string Category { get; }

        public List<NotificationUserAction> Actions { get; }
    }

    /// <summary>A notification the user opened, or one of its actions the user pressed.</summary>
    public class NotificationResponse
    {
        public NotificationResponse(IDictionary<string, object> data, string identifier)
        {
            Data = data;
            Identifier = identifier ?? string.Empty;
        }

        public IDictionary<string, object> Data { get; }

        /// <summary>Id of the action pressed; empty when the notification itself was opened.</summary>
        public string Identifier { get; }
    }

    public class PushNotificationDataEventArgs : EventArgs
    {
        public PushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class PushNotificationResponseEventArgs : EventArgs
    {
        public PushNotificationResponseEventArgs(NotificationResponse response)
        {
            Data = response.Data;
            Identifier = response.Identifier;
        }

        public IDictionary<string, object> Data { get; }

        public string Identifier { get; }
    }

    public class PushNotificationErrorEventArgs : EventArgs
    {
        public PushNotificationErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    /// <summary>What the app does with notifications; Initialize is handed one.</summary>
    public interface IPushNotificationHandler
    {
        void OnReceived(IDictionary<string, object> parameters);

        void OnOpened(NotificationResponse response);

        void OnAction(NotificationResponse response);

        void OnError(string error);
    }

    public interface IPushNotification
    {
        /// <summary>This device's push token; empty while unregistered.</summary>
        string Token { get; }

        Action<string> SaveToken { get; set; }

        Func<string> RetrieveSavedToken { get; set; }

        event EventHandler<PushNotificationDataEventArgs> OnNotificationReceived;

        event EventHandler<PushNotificationResponseEventArgs> OnNotificationOpened;

        event EventHandler<PushNotificationResponseEventArgs> OnNotificationAction;

        event EventHandler<PushNotificationDataEventArgs> OnNotificationDeleted;

        event EventHandler<PushNotificationErrorEventArgs> OnNotificationError;

        void RegisterForPushNotifications();

        void UnregisterForPushNotifications();
    }
}
