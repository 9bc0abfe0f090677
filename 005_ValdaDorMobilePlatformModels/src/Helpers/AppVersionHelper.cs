using System.Linq;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// Compares the installed app's version with the versions the service asks for.
    /// </summary>
    public static class AppVersionHelper
    {
        /// <summary>
        /// True when the installed version (AppInfo.VersionString) is the given version or later.
        /// Versions compare part by part as numbers, a missing part counting as 0, so "1.0" meets
        /// "1.0.0" and "1.10" is later than "1.9".
        /// </summary>
        public static bool ValidateAppVersion(string version)
        {
            var installed = parts(AppInfo.VersionString);
            var required = parts(version);
            for (var i = 0; i < System.Math.Max(installed.Length, required.Length); i++)
            {
                var installedPart = i < installed.Length ? installed[i] : 0;
                var requiredPart = i < required.Length ? required[i] : 0;
                if (installedPart != requiredPart)
                    return installedPart > requiredPart;
            }

            return true;
        }

        private static int[] parts(string version)
        {
            return (version ?? "").Split('.')
                .Select(part => int.TryParse(part.Trim(), out var number) ? number : 0)
                .ToArray();
        }
    }
}
