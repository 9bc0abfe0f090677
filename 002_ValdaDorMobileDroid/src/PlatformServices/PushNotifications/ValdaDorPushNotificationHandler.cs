using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.PushNotification;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.PushNotification;

namespace ValdaDor.Mobile.Droid.PlatformServices.PushNotifications
{
    /// <summary>
    /// What the push plugin does with a notification on the phone: one that is not silent shows in
    /// the notification tray until the user opens it or presses one of its actions. The app acts
    /// on notifications through PushManager, which the plugin's events reach.
    /// </summary>
    public class ValdaDorPushNotificationHandler : IPushNotificationHandler
    {
        private static readonly List<IDictionary<string, object>> TrayList = new List<IDictionary<string, object>>();

        /// <summary>
        /// The data of the notifications in the tray, oldest first.
        /// </summary>
        public static IReadOnlyList<IDictionary<string, object>> Tray
        {
            get { lock (TrayList) return TrayList.ToList(); }
        }

        public void OnReceived(IDictionary<string, object> parameters)
        {
            var payload = (PushManager.Current as PushHandler)?.GetPayload(parameters);
            // A push marked silent-if-open stays out of the tray while the app is running.
            if (payload == null || payload.Silent || payload.SilencePushIfOpen && Xamarin.Forms.Application.Current != null)
                return;

            lock (TrayList) TrayList.Add(parameters);
        }

        public void OnOpened(NotificationResponse response)
        {
            dismiss(response);
        }

        public void OnAction(NotificationResponse response)
        {
            dismiss(response);
        }

        public void OnError(string error)
        {
            LoggingManager.Current.SendError(new Exception(error));
        }

        private static void dismiss(NotificationResponse response)
        {
            lock (TrayList) TrayList.Remove(response.Data);
        }
    }
}
