using System;
using System.Net.Http;

namespace ValdaDor.Mobile.Platform.Models.RestClient
{
    /// <summary>
    /// Settings every REST service client is built with. The platform head replaces HttpHandler
    /// with its native handler; until then each call gives a plain HttpClientHandler. The app sets
    /// EnableConsoleLogging once its environment is known.
    /// </summary>
    public static class RestServiceFactory
    {
        public static Func<HttpClientHandler> HttpHandler { get; set; } = () => new HttpClientHandler();

        public static bool EnableConsoleLogging { get; set; }
    }
}
