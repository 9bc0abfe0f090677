using ValdaDor.Mobile.Platform.Services.AppSettings;

namespace ValdaDor.Mobile
{
    /// <summary>
    /// Addresses of the images the app shows from its web server.
    /// </summary>
    public static class ApiAWSServer
    {
        /// <summary>
        /// The default carrier logo at the given size, for a carrier that has none.
        /// </summary>
        public static string GetD2FLogoDefault(int width, int height)
        {
            return $"{AppSettingsManager.Settings["AppSettings:Services:WebServer"]}images/carriers/default.png?width={width}&height={height}";
        }
    }
}
