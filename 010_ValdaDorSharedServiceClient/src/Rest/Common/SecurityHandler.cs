using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace ValdaDor.Shared.ServiceClient.Rest.Common
{
    public static class SecurityHandler
    {
        /// <summary>
        /// Certificate check used when self-signed certificates are not allowed: the platform's chain
        /// and name validation must have passed without any error.
        /// </summary>
        public static bool CertificateValidationCallBack(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
