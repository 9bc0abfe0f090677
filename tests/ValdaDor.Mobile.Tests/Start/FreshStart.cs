using System.Reflection;
using ValdaDor.Mobile.Platform.Services.AppSettings;

namespace ValdaDor.Mobile.Tests.Start
{
    /// <summary>
    /// The app reads its settings once per process. On a phone the app always exists first; here a
    /// test that logs before any app exists leaves them cached empty, so an app test forgets them
    /// before it starts the app, as a new process would.
    /// </summary>
    internal static class FreshStart
    {
        public static void ForgetCachedSettings()
        {
            typeof(AppSettingsManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
