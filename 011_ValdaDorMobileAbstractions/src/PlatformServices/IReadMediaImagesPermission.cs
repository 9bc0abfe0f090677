using System.Threading.Tasks;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Permission to read images from the device's media store, checked and requested like the
    /// Xamarin.Essentials permissions.
    /// </summary>
    public interface IReadMediaImagesPermission
    {
        Task<PermissionStatus> CheckStatusAsync();
        Task<PermissionStatus> RequestAsync();
    }
}
