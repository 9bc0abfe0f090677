using System;
using System.Net;
using System.Net.Http;

namespace ValdaDor.Shared.ServiceClient.Exceptions
{
    /// <summary>
    /// A service call that failed. The HTTP details are set when the failure was an answer from the
    /// server (see ServiceClientBase.CreateRequiredException); RequestPayload holds what the caller
    /// sent, when the caller hands it on.
    /// </summary>
    [Serializable]
    public class ServiceClientException : Exception
    {
        public ServiceClientException(string message, Exception innerException = null, string requestPayload = null) : base(message, innerException)
        {
            ReasonPhrase = innerException?.Message;
            RequestPayload = requestPayload;
        }

        public ServiceClientException(HttpClientException exception, string requestPayload = null) : base(exception.Message, exception)
        {
            Url = exception.Url;
            HttpMethod = exception.HttpMethod;
            RequestPayload = requestPayload;
            StatusCode = exception.StatusCode;
            ReasonPhrase = exception.ReasonPhrase;
        }

        public string Url { get; }
        public HttpMethod HttpMethod { get; }
        public string RequestPayload { get; }
        public HttpStatusCode? StatusCode { get; }
        public string ReasonPhrase { get; }
    }
}
