using System;

namespace ValdaDor.Shared.ServiceClient.Exceptions
{
    /// <summary>
    /// The server refused the request itself (a 4xx answer other than 401 and 403).
    /// </summary>
    [Serializable]
    public class ClientException : ServiceClientException
    {
        public ClientException(HttpClientException exception, string requestPayload = null) : base(exception, requestPayload)
        {
        }
    }
}
