/*
 * Builds a text record of each outgoing request and its response, and writes it as one
 * information-level log entry once the response has arrived. The request line and headers pass
 * through redactAuthorization. The request body is included unless it is form-encoded and not
 * JSON/XML-shaped. The response body itself is not written: for a JSON/XML-shaped body only its
 * length is noted. isJsonOrXml judges the shape by the first and last non-whitespace characters.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace ValdaDor.Shared.ServiceClient.Rest.Common
{
    public class LoggingHandler : DelegatingHandler
    {
        private readonly ILogger _logger;

        public LoggingHandler(HttpMessageHandler innerHandler, ILogger logger)
            : base(innerHandler)
        {
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var requestAndResponse = new StringBuilder();
            requestAndResponse.AppendLine("----------------------- Service Request Start -----------------------");
            requestAndResponse.AppendLine("----------------------- Request -----------------------");
            requestAndResponse.AppendLine(redactAuthorization(request));
            requestAndResponse.AppendLine("----------------------- Request Content -----------------------");
            if (request.Content != null)
            {
                var content = await request.Content.ReadAsStringAsync();
                if (isJsonOrXml(content))
                {
                    requestAndResponse.AppendLine(content);
                }
                else if (!(request.Content is FormUrlEncodedContent))
                {
                    requestAndResponse.AppendLine(content);
                }
            }
            else
            {
                requestAndResponse.AppendLine("No Payload sent with request");
            }

            requestAndResponse.AppendLine("-----------------------");
            // The request part of the record is finished before the inner handler sends. If
            // sending throws, the exception propagates and nothing is logged.
            var response = await base.SendAsync(request, cancellationToken);
            requestAndResponse.AppendLine("----------------------- Response -----------------------");
            requestAndResponse.AppendLine(response.ToString());
            // The body is read here only to report its length. A body that is not JSON/XML-shaped
            // adds no content section at all.
            var responseContent = await response.Content.ReadAsStringAsync();
            if (isJsonOrXml(responseContent))
            {
                requestAndResponse.AppendLine("----------------------- Response Content -----------------------");
                requestAndResponse.AppendLine($"[{responseContent.Length} characters not logged]");
            }

            requestAndResponse.AppendLine("----------------------- Service Request End -----------------------");

            // A single placeholder keeps the whole record in one log entry.
            _logger.LogInformation("{RequestAndResponse}", requestAndResponse.ToString());
            return response;
        }

        /// <summary>
        /// Replaces the header's full text in the request dump, for example "Bearer abc" becomes
        /// "Bearer ***". With no Authorization header the dump is returned unchanged.
        /// </summary>
        private static string redactAuthorization(HttpRequestMessage request)
        {
            var text = request.ToString();
            var authorization = request.Headers.Authorization;
            return authorization == null ? text : text.Replace(authorization.ToString(), authorization.Scheme + " ***");
        }

        /// <summary>
        /// The check runs after trimming. For example, "  {\"a\":1}  " gives true, "a=1&amp;b=2"
        /// gives false, and an empty string gives false because it matches no opening character.
        /// </summary>
        private static bool isJsonOrXml(string input)
        {
            input = input.Trim();
            return (input.StartsWith("{") && input.EndsWith("}")) || //For Object
                   (input.StartsWith("[") && input.EndsWith("]")) || //For Array
                   (input.StartsWith("<") && input.EndsWith(">")); //For XmlDocs
        }
    }
}
