using ValdaDor.Mobile.Abstractions.PlatformServices;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Droid.PlatformServices.Permissions
{
    /// <summary>
    /// Android's permission to post notifications, checked and requested through Xamarin.Essentials.
    /// </summary>
    public class PushNotificationPermission : Xamarin.Essentials.Permissions.BasePlatformPermission, IPushNotificationPermission
    {
    }
}
