/*
 * Proxy settings copied onto the handler when Proxy is set. The credential fields apply only when
 * RequiresServerAuthentication is true. PreAuthenticate defaults to true.
 */
using System.Net;

namespace ValdaDor.Shared.ServiceClient.Rest.Options
{
    public sealed class ClientProxyOptions
    {
        public WebProxy Proxy { get; set; }

        public bool RequiresServerAuthentication { get; set; }

        public bool UseDefaultCredentials { get; set; }

        public NetworkCredential NetworkCredentials { get; set; }

        public bool PreAuthenticate { get; set; } = true;
    }
}
