namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Platform side of push notifications, such as the unread count shown on the app icon.
    /// </summary>
    public interface IPushNotificationService
    {
        void SetAppBadgeCount(int count);
    }
}
