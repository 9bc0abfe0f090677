using System.Threading.Tasks;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Permission to show push notifications, checked and requested like the Xamarin.Essentials
    /// permissions.
    /// </summary>
    public interface IPushNotificationPermission
    {
        Task<PermissionStatus> CheckStatusAsync();
        Task<PermissionStatus> RequestAsync();
    }
}
