/*
 * Checks the REST client end to end against a one-shot local HTTP listener. serveOnce starts the
 * listener, runs the caller's client code against its base URL, answers the single request with a
 * chosen status and JSON body, and returns what the client sent so the test can assert on it after
 * both sides finish. The success test checks the method, path, query, session header and body that
 * went out, and the JSON that came back. The failure theory checks what HttpClientException
 * carries, then runs it through the shared failure mapping to get the status-specific exception
 * type.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using Xunit;

namespace ValdaDor.Mobile.Tests.ServiceClient
{
    public class RestServiceClientTests
    {
        // Exposes the mapping that every service client applies to a failed call.
        private sealed class FailureMapper : ServiceClientBase
        {
            public Exception Map(Exception exception) => CreateRequiredException(exception);
        }

        // Answers one request on a free local port with the given status and body, and hands back
        // what the request carried (method, path and query, Travel-UID header, body).
        private static async Task<(string Method, string Path, string TravelUid, string Body)> serveOnce(
            HttpStatusCode status, string responseBody, Func<string, Task> sendRequest)
        {
            // Binding to port 0 lets the OS choose a free port; stopping the probe releases it so
            // HttpListener can claim the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var baseUrl = $"http://127.0.0.1:{port}/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();

            // The wait for the request starts before the client code runs, and the client task is
            // only awaited after the reply is sent: the client's call cannot finish until the
            // response is closed, so awaiting it first would hang.
            var contextTask = listener.GetContextAsync();
            var clientTask = sendRequest(baseUrl);
            var context = await contextTask;
            string body;
            // The request body is read in full before any reply is written, so the client's
            // payload is captured intact.
            using (var reader = new System.IO.StreamReader(context.Request.InputStream))
                body = await reader.ReadToEndAsync();
            // PathAndQuery keeps the query string, so the success test can check both the path and
            // how the parameter was encoded.
            var received = (context.Request.HttpMethod, context.Request.Url.PathAndQuery, context.Request.Headers["Travel-UID"], body);

            var bytes = Encoding.UTF8.GetBytes(responseBody);
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            // Closing the response sends it and completes the client's pending call.
            context.Response.Close();

            // Awaiting here also surfaces any assertion that failed inside the client code, such
            // as ThrowsAsync seeing no exception.
            await clientTask;
            return received;
        }

        /// <summary>
        /// The session id goes out only through the auth headers, so a Travel-UID header that
        /// reaches the listener shows those headers are applied to each request.
        /// </summary>
        private static RestServiceClient newClient(string baseUrl, Guid sessionUid) =>
            new RestServiceClient(new ClientServiceOptions
            {
                BaseUrl = baseUrl,
                AuthOptions = new ClientAuthOptions { Headers = new[] { new Header("Travel-UID", sessionUid.ToString()) } }
            });

        [Fact]
        public async Task A_successful_call_sends_the_session_header_and_payload_and_returns_the_json_body()
        {
            var session = Guid.NewGuid();
            // Filled in inside the client callback and read only after serveOnce returns, when the
            // call has finished.
            string result = null;

            var request = await serveOnce(HttpStatusCode.OK, "{\"Id\":7,\"Name\":\"Cape Town\"}", async baseUrl =>
            {
                using var client = newClient(baseUrl, session);
                result = await client.SendRequestAsync("Travel/api/Search/Airport",
                    RestServiceClient.RequestMethod.Post,
                    new RestServiceClient.StringPayload("{\"Code\":\"CPT\"}", "application/json", Encoding.UTF8),
                    parameters: new[] { new RestServiceClient.QueryStringParam("searchValue", "cape town") });
            });

            Assert.Equal("POST", request.Method);
            // The expected query writes the space in "cape town" as '+'.
            Assert.Equal("/Travel/api/Search/Airport?searchValue=cape+town", request.Path);
            Assert.Equal(session.ToString(), request.TravelUid);
            Assert.Equal("{\"Code\":\"CPT\"}", request.Body);
            var json = JObject.Parse(result);
            Assert.Equal(7, (int)json["Id"]);
            Assert.Equal("Cape Town", (string)json["Name"]);
        }

        /// <summary>
        /// Each status must map to its own type: 400 to ClientException, 401 to OAuthException and
        /// 500 to ServerException.
        /// </summary>
        [Theory]
        [InlineData(HttpStatusCode.BadRequest, typeof(ClientException))]
        [InlineData(HttpStatusCode.Unauthorized, typeof(OAuthException))]
        [InlineData(HttpStatusCode.InternalServerError, typeof(ServerException))]
        public async Task A_failed_call_throws_the_status_and_body_and_maps_to_the_exception_the_repositories_catch(
            HttpStatusCode status, Type expected)
        {
            HttpClientException failure = null;

            await serveOnce(status, "{\"Message\":\"refused\"}", async baseUrl =>
            {
                using var client = newClient(baseUrl, Guid.NewGuid());
                // ThrowsAsync runs inside the callback so the listener still answers; if nothing
                // is thrown, the failure shows up when serveOnce awaits the client.
                failure = await Assert.ThrowsAsync<HttpClientException>(() =>
                    client.SendRequestAsync("Central/api/User/Profile"));
            });

            Assert.Equal(status, failure.StatusCode);
            Assert.Equal("{\"Message\":\"refused\"}", failure.Content);
            // Only the end of the URL is compared because the host part carries the port chosen at
            // run time.
            Assert.EndsWith("/Central/api/User/Profile", failure.Url);

            var mapped = new FailureMapper().Map(failure);
            Assert.IsType(expected, mapped);
            // The cast expects every mapped type to derive from ServiceClientException and keep
            // the original status code.
            Assert.Equal(status, ((ServiceClientException)mapped).StatusCode);
        }
    }
}
