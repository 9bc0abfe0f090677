using System;
using System.Net;
using System.Net.Http;

namespace ValdaDor.Shared.ServiceClient.Exceptions
{
    /// <summary>
    /// Thrown by RestServiceClient when the server answers with a status outside 2xx; Content holds
    /// the body that came back.
    /// </summary>
    [Serializable]
    public class HttpClientException : Exception
    {
        public HttpClientException(string message, string url, HttpMethod httpMethod, string content, HttpStatusCode statusCode, string reasonPhrase) : base(message)
        {
            Url = url;
            HttpMethod = httpMethod;
            Content = content;
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
        }

        public string Url { get; }
        public HttpMethod HttpMethod { get; }
        public string Content { get; }
        public HttpStatusCode StatusCode { get; }
        public string ReasonPhrase { get; }
    }
}
