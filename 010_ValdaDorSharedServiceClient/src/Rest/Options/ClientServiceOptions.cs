/*
 * Carries every setting the RestServiceClient constructor reads. BaseUrl must be non-blank; for
 * the other fields, null or false leaves the feature off.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

namespace ValdaDor.Shared.ServiceClient.Rest.Options
{
    public sealed class ClientServiceOptions
    {
        public ClientServiceOptions()
        {
        }

        public string BaseUrl;
        public ClientAuthOptions AuthOptions;
        public X509Certificate2 Certificate;
        public ClientProxyOptions ClientProxyOptions;
        public bool AllowSelfSignedSsl;
        public bool EnableLogging;
        /// <summary>
        /// If set, this handler is the one configured and used, and disposing the client disposes
        /// it too.
        /// </summary>
        public HttpClientHandler CustomClientHandler;
        public bool RequireGzipDecoding;
        /// <summary>
        /// Null gives the 30-second timeout applied in setupNewHttpClient.
        /// </summary>
        public TimeSpan? Timeout;
        public CookieContainer CookiesContainer;
    }
}
