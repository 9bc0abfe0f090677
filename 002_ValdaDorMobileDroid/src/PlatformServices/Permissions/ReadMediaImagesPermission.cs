using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Droid.PlatformServices.Permissions;
using Xamarin.Forms;

[assembly: Dependency(typeof(ReadMediaImagesPermission))]
namespace ValdaDor.Mobile.Droid.PlatformServices.Permissions
{
    /// <summary>
    /// Android's permission to read images from the media store, checked and requested through
    /// Xamarin.Essentials; view models reach it through DependencyService.
    /// </summary>
    public class ReadMediaImagesPermission : Xamarin.Essentials.Permissions.BasePlatformPermission, IReadMediaImagesPermission
    {
    }
}
