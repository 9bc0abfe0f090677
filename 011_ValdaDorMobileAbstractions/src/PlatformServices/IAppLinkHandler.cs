using System;
using ValdaDor.Mobile.Platform.Models.PlatformModels.AppLink;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;
using ValdaDor.Mobile.Services.Models.PushNotifications;

namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Turns external links, push notification links and action buttons into in-app navigation.
    /// </summary>
    public interface IAppLinkHandler
    {
        void HandleExternalLink(Uri path);
        void HandlePushNotificationLink(PushDataPayload notification);
        void HandlePushNotificationLink(string incomingAppLink, ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications.PushPayload notification);
        void HandleActionButtonNavigation(AppActionButtonItem notification);

        /// <summary>Takes the oldest waiting navigation off the queue; null when none waits.</summary>
        AppLinkNavigation GetNextNavigation();
    }
}
