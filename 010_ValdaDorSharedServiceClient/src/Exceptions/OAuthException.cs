using System;

namespace ValdaDor.Shared.ServiceClient.Exceptions
{
    /// <summary>
    /// The caller is not signed in, or the server refused its credentials (401 or 403).
    /// </summary>
    [Serializable]
    public class OAuthException : ServiceClientException
    {
        public OAuthException(string message) : base(message)
        {
        }

        public OAuthException(HttpClientException exception, string requestPayload = null) : base(exception, requestPayload)
        {
        }
    }
}
