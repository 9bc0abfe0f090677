using System.IO;
using System.Linq;
using ValdaDor.Mobile.Abstractions.PlatformServices;

namespace ValdaDor.Mobile.Droid.PlatformServices
{
    /// <summary>
    /// A phone counts as rooted when it holds a su binary or the Superuser app, or when its system
    /// was built with test keys.
    /// </summary>
    public class CheckIfRooted : ICheckIfRooted
    {
        private const string BuildPropertiesPath = "/system/build.prop";

        private static readonly string[] RootPaths =
        {
            "/system/app/Superuser.apk",
            "/sbin/su",
            "/system/bin/su",
            "/system/xbin/su",
            "/data/local/xbin/su",
            "/data/local/bin/su",
            "/system/sd/xbin/su",
            "/system/bin/failsafe/su",
            "/data/local/su",
            "/su/bin/su"
        };

        public bool IsRooted()
        {
            return RootPaths.Any(File.Exists) || isBuiltWithTestKeys();
        }

        private static bool isBuiltWithTestKeys()
        {
            return File.Exists(BuildPropertiesPath) && File.ReadLines(BuildPropertiesPath)
                .Any(line => line.StartsWith("ro.build.tags=") && line.Contains("test-keys"));
        }
    }
}
