// Stands in for PushNotificationManager and CrossPushNotification of the push notification plugin
// (Plugin.PushNotification). No push service is reached: registering hands this device a new
// token (kept through SaveToken / RetrieveSavedToken as the app asks), and the host or a test
// sends notifications with Deliver (a push arrives) and Open (the user taps it or one of its
// actions). A device that is not registered gets nothing. The channels that Initialize creates
// and the notifications delivered are kept for the host or a test to read.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Plugin.PushNotification
{
    public static class CrossPushNotification
    {
        public static IPushNotification Current => PushNotificationManager.Instance;
    }

    public class PushNotificationManager : IPushNotification
    {
        private static readonly object Gate = new object();
        private static readonly List<NotificationUserCategory> Categories = new List<NotificationUserCategory>();
        private static readonly List<NotificationChannelProps> Channels = new List<NotificationChannelProps>();
        private static readonly List<IDictionary<string, object>> DeliveredList = new List<IDictionary<string, object>>();
        private static IPushNotificationHandler _handler;
        private string _token = string.Empty;

        private static PushNotificationManager _instance = new PushNotificationManager();

        internal static PushNotificationManager Instance
        {
            get { lock (Gate) return _instance; }
        }

        public static Type NotificationActivityType { get; set; }

        public static NotificationImportance DefaultNotificationChannelImportance { get; set; } = NotificationImportance.Default;

        public static string DefaultNotificationChannelId { get; set; } = "PushNotificationChannel";

        public static string DefaultNotificationChannelName { get; set; } = "General";

        public static IList<NotificationChannelProps> NotificationChannels { get; set; }

        public static int IconResource { get; set; }

        public static int LargeIconResource { get; set; }

        /// <summary>The notification channels created by Initialize.</summary>
        public static IReadOnlyList<NotificationChannelProps> CreatedChannels
        {
            get { lock (Gate) return Channels.ToList(); }
        }

        public static IReadOnlyList<NotificationUserCategory> UserNotificationCategories
        {
            get { lock (Gate) return Categories.ToList(); }
        }

        /// <summary>The data of every notification delivered to this device, oldest first.</summary>
        public static IReadOnlyList<IDictionary<string, object>> Delivered
        {
            get { lock (Gate) return DeliveredList.ToList(); }
        }

        public static void RegisterUserNotificationCategories(NotificationUserCategory[] userCategories)
        {
            lock (Gate)
            {
                Categories.Clear();
                Categories.AddRange(userCategories ?? new NotificationUserCategory[0]);
            }
        }

        /// <summary>
        /// Starts the plugin as a new app process would: CrossPushNotification.Current is a fresh
        /// instance, so handlers and token delegates set on an earlier start are gone.
        /// </summary>
        public static void Initialize(Context context, IPushNotificationHandler pushNotificationHandler, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true)
        {
            lock (Gate)
            {
                _instance = new PushNotificationManager();
                _handler = pushNotificationHandler;
                Channels.Clear();
                if (createDefaultNotificationChannel)
                {
                    Channels.Add(new NotificationChannelProps(DefaultNotificationChannelId, DefaultNotificationChannelName, DefaultNotificationChannelImportance));
                }

                if (NotificationChannels != null)
                {
                    foreach (var channel in NotificationChannels.Where(c => Channels.All(x => x.ChannelId != c.ChannelId)))
                    {
                        Channels.Add(channel);
                    }
                }
            }

            if (resetToken)
            {
                Instance.UnregisterForPushNotifications();
            }

            if (autoRegistration)
            {
                Instance.RegisterForPushNotifications();
            }
        }

        /// <summary>A push arrives with this data. Returns false when the device is not registered.</summary>
        public static bool Deliver(IDictionary<string, object> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var instance = Instance;
            IPushNotificationHandler handler;
            lock (Gate)
            {
                if (string.IsNullOrEmpty(instance.Token))
                {
                    return false;
                }

                DeliveredList.Add(data);
                handler = _handler;
            }

            handler?.OnReceived(data);
            instance.OnNotificationReceived?.Invoke(instance, new PushNotificationDataEventArgs(data));
            return true;
        }

        /// <summary>
        /// The user taps a delivered notification (actionId null) or presses one of its actions.
        /// Returns false when the device is not registered.
        /// </summary>
        public static bool Open(IDictionary<string, object> data, string actionId = null)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var instance = Instance;
            IPushNotificationHandler handler;
            lock (Gate)
            {
                if (string.IsNullOrEmpty(instance.Token))
                {
                    return false;
                }

                handler = _handler;
            }

            var response = new NotificationResponse(data, actionId);
            if (string.IsNullOrEmpty(actionId))
            {
                handler?.OnOpened(response);
                instance.OnNotificationOpened?.Invoke(instance, new PushNotificationResponseEventArgs(response));
            }
            else
            {
                handler?.OnAction(response);
                instance.OnNotificationAction?.Invoke(instance, new PushNotificationResponseEventArgs(response));
            }

            return true;
        }

        public string Token
        {
            get
            {
                var retrieve = RetrieveSavedToken;
                var token = retrieve != null ? retrieve() : _token;
                return token ?? string.Empty;
            }
        }

        public Action<string> SaveToken { get; set; }

        public Func<string> RetrieveSavedToken { get; set; }

        public event EventHandler<PushNotificationDataEventArgs> OnNotificationReceived;

        public event EventHandler<PushNotificationResponseEventArgs> OnNotificationOpened;

        public event EventHandler<PushNotificationResponseEventArgs> OnNotificationAction;

        public event EventHandler<PushNotificationDataEventArgs> OnNotificationDeleted;

        public event EventHandler<PushNotificationErrorEventArgs> OnNotificationError;

        /// <summary>Gives the device a token unless it holds one already.</summary>
        public void RegisterForPushNotifications()
        {
            if (!string.IsNullOrEmpty(Token))
            {
                return;
            }

            StoreToken(Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"));
        }

        public void UnregisterForPushNotifications()
        {
            StoreToken(string.Empty);
        }

        private void StoreToken(string token)
        {
            _token = token;
            SaveToken?.Invoke(token);
        }
    }
}
