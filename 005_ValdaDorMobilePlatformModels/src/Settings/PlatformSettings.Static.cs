/*
 * Holds Google Maps keys per platform as const strings, which referencing assemblies compile in,
 * so changing them needs those assemblies rebuilt.
 */
namespace ValdaDor.Mobile.Platform.Models.Settings
{
    public static class PlatformSettings
    {
        public const string GoogleMapsKeyAndroid = "YOUR_GOOGLE_MAPS_ANDROID_KEY";
        public const string GoogleMapsKeyIos = "YOUR_GOOGLE_MAPS_IOS_KEY";
    }
}
