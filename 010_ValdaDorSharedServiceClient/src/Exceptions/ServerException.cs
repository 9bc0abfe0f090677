using System;

namespace ValdaDor.Shared.ServiceClient.Exceptions
{
    /// <summary>
    /// The server failed while handling the request (a 5xx answer).
    /// </summary>
    [Serializable]
    public class ServerException : ServiceClientException
    {
        public ServerException(HttpClientException exception, string requestPayload = null) : base(exception, requestPayload)
        {
        }
    }
}
