using Prism.Services;
using ValdaDor.Mobile.Abstractions.PlatformServices;

namespace ValdaDor.Mobile.Droid.PlatformServices.PushNotifications
{
    public class PushNotificationService : IPushNotificationService
    {
        private readonly IPageDialogService _pageDialogService;

        public PushNotificationService(IPageDialogService pageDialogService)
        {
            _pageDialogService = pageDialogService;
        }

        /// <summary>
        /// The unread count that the launcher shows on the app icon.
        /// </summary>
        public int AppBadgeCount { get; private set; }

        public void SetAppBadgeCount(int count)
        {
            AppBadgeCount = count;
        }
    }
}
