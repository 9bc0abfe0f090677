// Stands in for Android.OS (Bundle, Build.VERSION, BuildVersionCodes) of the Android SDK binding
// (Mono.Android). The headless host plays an Android 14 (API level 34) device.
namespace Android.OS
{
    /// <summary>Saved activity state; a headless start has none, so callers pass null or an empty one.</summary>
    public sealed class Bundle
    {
    }

    /// <summary>Android API levels; the numbers are Android's own.</summary>
    public enum BuildVersionCodes
    {
        O = 26,
        UpsideDownCake = 34
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>API level of the device the host plays.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}
