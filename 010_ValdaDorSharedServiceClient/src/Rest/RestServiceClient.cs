/*
 * Wraps one HttpClient configured from ClientServiceOptions and sends requests built from a base
 * URL, a path, query parameters, headers and an optional payload. It returns either the response
 * body as a string or a copy of the body in a stream. The constructor validates the options,
 * stores the auth and transport settings, and calls setupNewHttpClient, which configures the
 * HttpClientHandler and wraps it in LoggingHandler when logging is on. Each public send goes
 * through a validating private method, builds an HttpRequestMessage with getRequestMessage,
 * attaches the payload's content and sends it through Client. A non-success status throws
 * HttpClientException carrying the body. The auth header and client headers set by
 * UpdateAuthCredentials are shared state that every later request reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ValdaDor.Shared.ServiceClient.Exceptions;
using ValdaDor.Shared.ServiceClient.Rest.Common;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Shared.ServiceClient.Rest
{
    /// <summary>
    /// Disposing releases the HttpClient. Any send after that throws ObjectDisposedException before
    /// a request is built.
    /// </summary>
    public sealed class RestServiceClient : IDisposable
    {
        /// <summary>
        /// Not readonly because SetNewDomain replaces it. It is joined to the request path with no
        /// separator inserted.
        /// </summary>
        private string _baseUrl;
        /// <summary>
        /// Written by UpdateAuthCredentials and copied onto every request in getRequestMessage. A
        /// later update affects only requests built after it.
        /// </summary>
        private AuthenticationHeaderValue _authHeader;
        /// <summary>
        /// Replaced as a whole on each UpdateAuthCredentials call, including with null, which stops
        /// the extra headers.
        /// </summary>
        private Header[] _clientHeaders;
        private HttpClient _client;
        private readonly bool _requireGzipDecoding;
        private readonly TimeSpan? _timeout;
        /// <summary>
        /// Lock object that setupNewHttpClient holds while it mutates the handler and assigns
        /// _client.
        /// </summary>
        private readonly object _clientSync = new object();
        /// <summary>
        /// Either the caller's CustomClientHandler or one created in setupNewHttpClient. It is
        /// mutated in place, and its CookieContainer is read back after each response.
        /// </summary>
        private HttpClientHandler _clientHandler;
        /// <summary>
        /// True only when the options supplied a cookie container. It switches on both the manual
        /// Cookie header and the read-back after responses.
        /// </summary>
        private readonly bool _useCookies;
        private readonly ClientProxyOptions _clientProxyOptions;
        private readonly X509Certificate2 _certificate;
        private readonly bool _allowSelfSignedSsl;
        private readonly bool _enableLogging;
        private bool _disposed;
        private readonly ILogger<RestServiceClient> _logger;

        public RestServiceClient(ClientServiceOptions clientServiceOptions)
        {
            // The console logger created here is the one handed to LoggingHandler when
            // EnableLogging is set.
            using var factory = LoggerFactory.Create(builder => { builder.AddConsole(); });
            _logger = factory.CreateLogger<RestServiceClient>();

            if (clientServiceOptions == null)
            {
                throw new ArgumentNullException(nameof(clientServiceOptions));
            }

            // A null BaseUrl throws ArgumentNullException, while an empty or whitespace value
            // throws ArgumentOutOfRangeException.
            if (clientServiceOptions.BaseUrl == null)
            {
                throw new ArgumentNullException("BaseUrl");
            }

            if (string.IsNullOrWhiteSpace(clientServiceOptions.BaseUrl))
            {
                throw new ArgumentOutOfRangeException("BaseUrl");
            }

            _baseUrl = clientServiceOptions.BaseUrl;

            // Auth is applied before the client is built. Since headers are attached per request,
            // it could also be changed later with UpdateAuthCredentials.
            if (clientServiceOptions.AuthOptions != null)
            {
                UpdateAuthCredentials(clientServiceOptions.AuthOptions);
            }

            _allowSelfSignedSsl = clientServiceOptions.AllowSelfSignedSsl;
            _requireGzipDecoding = clientServiceOptions.RequireGzipDecoding;
            _certificate = clientServiceOptions.Certificate;

            // Left null when no timeout is given, which setupNewHttpClient turns into a 30-second
            // timeout.
            if (clientServiceOptions.Timeout.HasValue)
            {
                _timeout = clientServiceOptions.Timeout.Value;
            }

            // The caller's container is used directly, so cookies the handler stores during calls
            // land in the caller's object.
            if (clientServiceOptions.CookiesContainer != null)
            {
                _useCookies = true;
                CookieContainer = clientServiceOptions.CookiesContainer;
            }

            if (clientServiceOptions.ClientProxyOptions != null)
            {
                _clientProxyOptions = clientServiceOptions.ClientProxyOptions;
            }

            _enableLogging = clientServiceOptions.EnableLogging;
            // When this is null, setupNewHttpClient creates a plain handler. Either way, setup
            // must run after every field above is set, because it reads them.
            _clientHandler = clientServiceOptions.CustomClientHandler;
            setupNewHttpClient();
        }

        /// <summary>
        /// Builds the client on first access if none exists, so callers never see a null client.
        /// </summary>
        private HttpClient Client
        {
            get
            {
                if (_client == null)
                {
                    setupNewHttpClient();
                }

                return _client;
            }
        }

        /// <summary>
        /// Reassigned from the handler after every response when cookies are in use. Callers can
        /// read it to see cookies the server set.
        /// </summary>
        public CookieContainer CookieContainer { get; private set; }

        /// <summary>
        /// Configures the handler from the stored settings and creates a new HttpClient over it,
        /// under _clientSync. Each call works on the same handler object, so settings from an
        /// earlier call remain on it.
        /// </summary>
        private void setupNewHttpClient()
        {
            lock (_clientSync)
            {
                if (_clientHandler == null)
                {
                    _clientHandler = new HttpClientHandler();
                }

                if (_certificate != null)
                {
                    // The client certificate is offered to servers that request one during the TLS
                    // handshake.
                    _clientHandler.ClientCertificates.Add(_certificate);
                }

                if (_allowSelfSignedSsl)
                {
                    // Masks out chain errors only. For example, RemoteCertificateChainErrors alone
                    // reduces to None and the certificate is accepted, while
                    // RemoteCertificateNameMismatch combined with chain errors leaves NameMismatch
                    // set and the certificate is rejected.
                    _clientHandler.ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
                    {
                        return (sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.None;
                    };
                }
                else
                {
                    // When self-signed certificates are not allowed,
                    // SecurityHandler.CertificateValidationCallBack decides acceptance.
                    _clientHandler.ServerCertificateCustomValidationCallback = Common.SecurityHandler.CertificateValidationCallBack;
                }

                // Proxy settings apply only when a WebProxy is given. Credentials are set only
                // when server authentication is required, and NetworkCredentials only when default
                // credentials are off.
                if (_clientProxyOptions?.Proxy != null)
                {
                    _clientHandler.Proxy = _clientProxyOptions.Proxy;

                    if (_clientProxyOptions.RequiresServerAuthentication)
                    {
                        _clientHandler.PreAuthenticate = _clientProxyOptions.PreAuthenticate;
                        _clientHandler.UseDefaultCredentials = _clientProxyOptions.UseDefaultCredentials;
                        if (!_clientProxyOptions.UseDefaultCredentials)
                        {
                            _clientHandler.Credentials = _clientProxyOptions.NetworkCredentials;
                        }
                    }
                }

                // Lets the handler store Set-Cookie values in the shared container.
                // getRequestMessage also writes a Cookie header from the same container.
                if (CookieContainer != null)
                {
                    _clientHandler.CookieContainer = CookieContainer;
                    _clientHandler.UseCookies = true;
                }

                // Accept-Encoding is added and both gzip and deflate bodies are decompressed
                // before any caller or LoggingHandler reads them.
                if (_requireGzipDecoding)
                {
                    _clientHandler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
                }

                if (_enableLogging)
                {
                    // LoggingHandler sits outside the handler, so it logs each request and
                    // response as seen before compression is applied and after decompression.
                    _client = new HttpClient(new Common.LoggingHandler(_clientHandler, _logger));
                }
                else
                {
                    _client = new HttpClient(_clientHandler);
                }

                if (_timeout != null)
                {
                    _client.Timeout = (TimeSpan)_timeout;
                }
                else
                {
                    // The default when no timeout was given is 30 seconds. The timeout covers the
                    // whole SendAsync call.
                    _client.Timeout = new TimeSpan(0, 0, 30);
                }
            }
        }

        /// <summary>
        /// The alias members share numeric values with the upper-case ones, so Put and PUT are the
        /// same value and one switch case covers both. DeleteWithBody has its own value, and
        /// getHttpMethod maps it to DELETE.
        /// </summary>
        public enum RequestMethod
        {
            PUT,
            POST,
            GET,
            DELETE,
            PATCH,
            // Sends a DELETE that carries a payload (the payload is sent with any method).
            DeleteWithBody,
            // The service clients name the methods in both spellings.
            Put = PUT,
            Post = POST,
            Get = GET,
            Delete = DELETE,
            Patch = PATCH
        }

        /// <summary>
        /// Name and value are both required: null throws ArgumentNullException and blank throws
        /// ArgumentOutOfRangeException. getRequestUrl URL-encodes both.
        /// </summary>
        public sealed class QueryStringParam
        {
            public QueryStringParam(string name, string value)
            {
                if (name == null)
                {
                    throw new ArgumentNullException(nameof(name));
                }

                if (string.IsNullOrWhiteSpace(name))
                {
                    throw new ArgumentOutOfRangeException(nameof(name));
                }

                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                Name = name;
                Value = value;
            }

            public string Name { get; }
            public string Value { get; }
        }

        /// <summary>
        /// Each payload builds a fresh HttpContent when a request is prepared. That content belongs
        /// to the request and is disposed with it.
        /// </summary>
        public abstract class Payload
        {
            public abstract HttpContent GetContent();
        }

        /// <summary>
        /// Blank content is rejected, so an empty body can't be sent with this payload type. The
        /// content type and encoding become the request's Content-Type header.
        /// </summary>
        public sealed class StringPayload : Payload
        {
            private readonly string _content;
            private readonly Encoding _contentEncoding;
            private readonly string _contentType;

            public StringPayload(string content, string contentType, Encoding contentEncoding)
            {
                if (content == null)
                {
                    throw new ArgumentNullException(nameof(content));
                }

                if (string.IsNullOrWhiteSpace(content))
                {
                    throw new ArgumentOutOfRangeException(nameof(content));
                }

                if (contentType == null)
                {
                    throw new ArgumentNullException(nameof(contentType));
                }

                if (string.IsNullOrWhiteSpace(contentType))
                {
                    throw new ArgumentOutOfRangeException(nameof(contentType));
                }

                _content = content;
                _contentType = contentType;
                _contentEncoding = contentEncoding ?? throw new ArgumentNullException(nameof(contentEncoding));
            }

            public override HttpContent GetContent()
            {
                return new StringContent(_content, _contentEncoding, _contentType);
            }
        }

        /// <summary>
        /// Serialized as application/x-www-form-urlencoded. LoggingHandler keeps this kind of body
        /// out of its log record.
        /// </summary>
        public sealed class FormPayload : Payload
        {
            private readonly System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> _formData;

            public FormPayload(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> formData)
            {
                _formData = formData ?? throw new ArgumentNullException(nameof(formData));
            }

            public override HttpContent GetContent()
            {
                return new FormUrlEncodedContent(_formData);
            }
        }

        /// <summary>
        /// Each dictionary is optional, and null entries inside it are skipped. Parts are added in
        /// this order: files, then strings, then byte arrays.
        /// </summary>
        public sealed class MultiPartFormContentPayload : Payload
        {
            private readonly System.Collections.Generic.Dictionary<string, byte[]> _byteContent;
            private readonly System.Collections.Generic.Dictionary<string, FileStream> _fileContent;
            private readonly System.Collections.Generic.Dictionary<string, string> _stringContent;

            public MultiPartFormContentPayload(	System.Collections.Generic.Dictionary<string, string> stringContent = null,
												System.Collections.Generic.Dictionary<string, FileStream> fileContent = null,
												System.Collections.Generic.Dictionary<string, byte[]> byteContent = null)
            {
                _byteContent = byteContent;
                _stringContent = stringContent;
                _fileContent = fileContent;
            }

            public override HttpContent GetContent()
            {
                var multiPartFormDataContent = new MultipartFormDataContent();
                if (_fileContent != null)
                {
                    foreach (var fileContent in _fileContent)
                    {
                        if (fileContent.Value != null)
                        {
                            var fileStreamContent = new StreamContent(fileContent.Value);
                            // The part's file name is the file name portion of FileStream.Name,
                            // for example a stream opened on "tmp/a.pdf" is sent as "a.pdf".
                            // StreamContent reads from the stream when the request is sent, and
                            // disposing the request disposes the stream.
                            multiPartFormDataContent.Add(fileStreamContent, fileContent.Key, Path.GetFileName(fileContent.Value.Name));
                        }
                    }
                }

                if (_stringContent != null)
                {
                    foreach (var stringContent in _stringContent)
                    {
                        if (stringContent.Value != null)
                        {
                            var stringContentContent = new StringContent(stringContent.Value);
                            multiPartFormDataContent.Add(stringContentContent, stringContent.Key);
                        }
                    }
                }

                if (_byteContent != null)
                {
                    foreach (var byteContent in _byteContent)
                    {
                        if (byteContent.Value != null)
                        {
                            var byteArrayContentContent = new ByteArrayContent(byteContent.Value);
                            multiPartFormDataContent.Add(byteArrayContentContent, byteContent.Key);
                        }
                    }
                }

                return multiPartFormDataContent;
            }
        }

        /// <summary>
        /// Sends one stream as a single octet-stream part whose Content-Disposition is supplied by
        /// the caller.
        /// </summary>
        public sealed class StreamPayload : Payload
        {
            private readonly ContentDispositionHeaderValue _contentDisposition;
            private readonly Stream _payload;

            public StreamPayload(Stream payload, ContentDispositionHeaderValue contentDisposition)
            {
                _payload = payload ?? throw new ArgumentNullException(nameof(payload));
                _contentDisposition = contentDisposition ?? throw new ArgumentNullException(nameof(contentDisposition));
            }

            public override HttpContent GetContent()
            {
                // The boundary is built from the current local time, so it changes on each call.
                var multiPartdata = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
                var fileStreamContent = new StreamContent(_payload);
                multiPartdata.Add(fileStreamContent);
                fileStreamContent.Headers.ContentDisposition = _contentDisposition;
                // Reading Length requires a stream that supports it. A non-seekable stream throws
                // NotSupportedException here while the request is being built.
                fileStreamContent.Headers.ContentLength = _payload.Length;
                fileStreamContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                return multiPartdata;
            }
        }

        /// <summary>
        /// Only null or empty input is rejected, so whitespace is accepted here even though the
        /// constructor rejects it. The new base URL applies to later calls that don't pass their
        /// own base URL.
        /// </summary>
        public void SetNewDomain(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                throw new ArgumentNullException(nameof(domain));
            }

            _baseUrl = domain;
        }

        /// <summary>
        /// Later checks overwrite earlier ones, so when several are set the custom header wins over
        /// the bearer token, which wins over basic credentials. If none is set, the previous
        /// _authHeader stays in place.
        /// </summary>
        public void UpdateAuthCredentials(ClientAuthOptions authOptions)
        {
            if (authOptions == null)
            {
                return;
            }
            if (authOptions.BasicAuthCredentials != null)
            {
                // The header value is the Base64 of the UTF-8 text "user:password", for example
                // "u:p" encodes to "dTpw".
                _authHeader = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(authOptions.BasicAuthCredentials.UserName + ":" + authOptions.BasicAuthCredentials.Password)));
            }

            if (authOptions.BearerAuthToken != null)
            {
                _authHeader = new AuthenticationHeaderValue("Bearer", authOptions.BearerAuthToken);
            }

            if (authOptions.CustomAuthenticationHeader != null)
            {
                _authHeader = authOptions.CustomAuthenticationHeader;
            }

            _clientHeaders = authOptions.Headers;
        }

        /// <summary>
        /// Uses the given base URL instead of the stored one. The call still needs a non-blank
        /// request path.
        /// </summary>
        public Task<string> SendRequestAsync(string baseUrl, string requestPath, RequestMethod method, Payload payload = null, Header[] messageHeaders = null, QueryStringParam[] parameters = null, CancellationToken cancellationToken = new CancellationToken())
        {
            return sendRequestAsync(baseUrl, requestPath, method, payload, messageHeaders, parameters, cancellationToken);
        }

        /// <summary>
        /// Uses the stored base URL and defaults to GET.
        /// </summary>
        public Task<string> SendRequestAsync(string endpoint, RequestMethod method = RequestMethod.GET, Payload payload = null, Header[] messageHeaders = null, QueryStringParam[] parameters = null, CancellationToken cancellationToken = new CancellationToken())
        {
            return sendRequestAsync(_baseUrl, endpoint, method, payload, messageHeaders, parameters, cancellationToken);
        }

        /// <summary>
        /// Not async, so the disposed and path checks throw directly to the caller instead of
        /// through the returned task.
        /// </summary>
        private Task<string> sendRequestAsync(string baseUrl, string requestPath, RequestMethod method, Payload payload = null, Header[] messageHeaders = null, QueryStringParam[] parameters = null, CancellationToken cancellationToken = new CancellationToken())
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(typeof(RestServiceClient).FullName);
            }

            if (requestPath == null)
            {
                throw new ArgumentNullException(nameof(requestPath));
            }

            if (string.IsNullOrWhiteSpace(requestPath))
            {
                throw new ArgumentOutOfRangeException(nameof(requestPath));
            }

            return executeServiceCall(baseUrl, requestPath, method, payload, messageHeaders, parameters, cancellationToken);
        }

        /// <summary>
        /// Applies the same checks as sendRequestAsync. This path takes no cancellation token.
        /// </summary>
        private Task<StreamDataResponse> streamRequestAsync(string baseUrl, string requestPath, RequestMethod method, Payload payload = null, Header[] messageHeaders = null, QueryStringParam[] parameters = null, bool retrieveFileMetaData = false)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(typeof(RestServiceClient).FullName);
            }

            if (requestPath == null)
            {
                throw new ArgumentNullException(nameof(requestPath));
            }

            if (string.IsNullOrWhiteSpace(requestPath))
            {
                throw new ArgumentOutOfRangeException(nameof(requestPath));
            }

            return streamServiceCall(baseUrl, requestPath, method, payload, messageHeaders, parameters, retrieveFileMetaData);
        }

        public Task<StreamDataResponse> StreamAsync(string requestPath, RequestMethod method, Payload payload = null, Header[] messageHeaders = null, QueryStringParam[] parameters = null, bool retrieveFileMetaData = false)
        {
            return streamRequestAsync(_baseUrl, requestPath, method, payload, messageHeaders, parameters, retrieveFileMetaData);
        }

        public Task<StreamDataResponse> StreamAsync(string baseUrl, string requestPath, RequestMethod method, Payload payload = null, Header[] messageHeaders = null, QueryStringParam[] parameters = null, bool retrieveFileMetaData = false)
        {
            return streamRequestAsync(baseUrl, requestPath, method, payload, messageHeaders, parameters, retrieveFileMetaData);
        }

        private async Task<string> executeServiceCall(string baseUrl, string requestPath, RequestMethod method, Payload payload, Header[] messageHeaders, QueryStringParam[] parameters, CancellationToken cancellationToken)
        {
            // The request is disposed when the method completes, which also disposes the payload
            // content and any streams it wraps.
            using var request = getRequestMessage(getHttpMethod(method), getRequestUrl(baseUrl, requestPath, parameters), messageHeaders);
            if (payload != null)
            {
                request.Content = payload.GetContent();
            }

            // The response body is fully read inside getResponseContent before the request is
            // disposed.
            return await getResponseContent(request, cancellationToken).ConfigureAwait(false);
        }

        private async Task<StreamDataResponse> streamServiceCall(string baseUrl, string requestPath, RequestMethod method, Payload payload, Header[] messageHeaders, QueryStringParam[] parameters, bool retrieveFileMetaData = false)
        {
            using var request = getRequestMessage(getHttpMethod(method), getRequestUrl(baseUrl, requestPath, parameters), messageHeaders);
            if (payload != null)
            {
                request.Content = payload.GetContent();
            }

            // The body is copied into the returned stream before this method returns, so the
            // caller's stream does not depend on the HTTP response.
            return await getResponseStreamContent(request, retrieveFileMetaData).ConfigureAwait(false);
        }


        /// <summary>
        /// Plain concatenation: a base of "api/" and a path of "items" with parameters ("q","a b")
        /// and ("n","1") give "api/items?q=a+b&amp;n=1". An empty or null parameter array adds
        /// nothing.
        /// </summary>
        private string getRequestUrl(string baseUrl, string requestPath, QueryStringParam[] parameters)
        {
            var requestUrl = baseUrl + requestPath;

            if (parameters?.Length > 0)
            {
                requestUrl = requestUrl + '?' + string.Join("&", parameters.Select(p => WebUtility.UrlEncode(p.Name) + '=' + WebUtility.UrlEncode(p.Value)));
            }

            return requestUrl;
        }

        /// <summary>
        /// PATCH is created by name. A value outside the enum throws ArgumentOutOfRangeException.
        /// </summary>
        private HttpMethod getHttpMethod(RequestMethod method)
        {
            switch (method)
            {
                case RequestMethod.POST:
                    return HttpMethod.Post;
                case RequestMethod.PUT:
                    return HttpMethod.Put;
                case RequestMethod.GET:
                    return HttpMethod.Get;
                case RequestMethod.DELETE:
                case RequestMethod.DeleteWithBody:
                    return HttpMethod.Delete;
                case RequestMethod.PATCH:
                    return new HttpMethod("PATCH");
            }

            throw new ArgumentOutOfRangeException(nameof(method));
        }

        /// <summary>
        /// The try/finally hand-off through toReturn disposes the message only when building it
        /// throws, for example when Headers.Add rejects a content-level header name such as
        /// Content-Type with InvalidOperationException.
        /// </summary>
        private HttpRequestMessage getRequestMessage(HttpMethod method, string url, Header[] messageHeaders)
        {
            HttpRequestMessage request = null;

            try
            {
                request = new HttpRequestMessage(method, url);

                if (_authHeader != null)
                {
                    request.Headers.Authorization = _authHeader;
                }

                // Client-wide headers are added before per-message ones. If both use the same
                // name, the header carries both values.
                if (_clientHeaders != null)
                {
                    foreach (var header in _clientHeaders)
                    {
                        request.Headers.Add(header.Name, header.Value);
                    }
                }

                if (messageHeaders != null)
                {
                    foreach (var header in messageHeaders)
                    {
                        request.Headers.Add(header.Name, header.Value);
                    }
                }

                if (_useCookies)
                {
                    // Cookies matching the URL are joined as "a=1;b=2;". new Uri(url) needs an
                    // absolute URL, so a relative result throws UriFormatException here.
                    string requestCookies = string.Empty;
                    foreach (Cookie cookie in CookieContainer.GetCookies(new Uri(url)))
                    {
                        requestCookies += cookie.Name + '=' + cookie.Value + ';';
                    }

                    if (!string.IsNullOrEmpty(requestCookies))
                    {
                        request.Headers.Add("Cookie", requestCookies);
                    }
                }

                var toReturn = request;
                request = null;

                return toReturn;
            }
            finally
            {
                request?.Dispose();
            }
        }

        /// <summary>
        /// The body is read before the status check so that HttpClientException can carry the
        /// server's error text. The response is disposed when the method returns.
        /// </summary>
        private async Task<string> getResponseContent(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using var response = await Client.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (_useCookies)
            {
                // Re-reads the handler's container so CookieContainer reflects cookies set by this
                // response.
                CookieContainer = _clientHandler.CookieContainer;
            }

            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpClientException("Request failed.", request.RequestUri.ToString(), request.Method, responseContent, response.StatusCode, response.ReasonPhrase);
            }

            return responseContent;
        }

        /// <summary>
        /// When retrieveFileMetaData is false, returns a plain StreamDataResponse. When it is true,
        /// returns FileStreamWithMetaDataResponse with the name split from Content-Disposition.
        /// </summary>
        private async Task<StreamDataResponse> getResponseStreamContent(HttpRequestMessage request, bool retrieveFileMetaData = false)
        {
            var response = await Client.SendAsync(request).ConfigureAwait(false);

            if (_useCookies)
            {
                CookieContainer = _clientHandler.CookieContainer;
            }

            if (!response.IsSuccessStatusCode)
            {
                // Only failed responses are read as a string, to put the body into the exception.
                var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                throw new HttpClientException("Request failed.", request.RequestUri.ToString(), request.Method, responseContent, response.StatusCode, response.ReasonPhrase);
            }

            if (retrieveFileMetaData)
            {
                var fileStreamResponse = new FileStreamWithMetaDataResponse();
                // This branch handles a raw Content-Disposition header that did not parse into
                // ContentDisposition. A response with neither falls through to the else branch,
                // which reports IsSuccess false.
                if (response.Content.Headers.ContentDisposition == null && response.Content.Headers.TryGetValues("Content-Disposition", out var cTypes))
                {
                    // The first raw value has its trailing ';' trimmed and its quotes removed
                    // before parsing. For example, attachment; filename="report.v2.pdf"; becomes
                    // attachment; filename=report.v2.pdf.
                    var contentType = cTypes.ToArray()[0].TrimEnd(';').Replace("\"", "");
                    var contentDisposition = ContentDispositionHeaderValue.Parse(contentType);
                    response.Content.Headers.ContentDisposition = contentDisposition;
                    if (string.IsNullOrEmpty(contentDisposition.FileName))
                    {
                        // Without a file name the method returns early with IsSuccess false, and
                        // the body is not copied into the stream.
                        fileStreamResponse.IsSuccess = false;
                        return fileStreamResponse;
                    }

                    // MimeType is set only on this branch, from the first Content-Type value.
                    fileStreamResponse.MimeType = response.Content.Headers.GetValues("Content-Type").FirstOrDefault();
                    var fileInfo = contentDisposition.FileName;
                    // The split is at the last dot. "report.v2.pdf" has its last dot at index 9,
                    // giving 10, so FileName is "report.v2" and FileExt is "pdf". With no dot, the
                    // index becomes 0, the whole text is FileName and FileExt is empty.
                    var indexOfExtension = fileInfo.LastIndexOf(".", StringComparison.Ordinal) + 1;
                    fileStreamResponse.FileName = indexOfExtension > 0 ? fileInfo.Substring(0, indexOfExtension - 1) : fileInfo;
                    fileStreamResponse.FileExt = indexOfExtension > 0 ? fileInfo.Substring(indexOfExtension, fileInfo.Length - indexOfExtension) : string.Empty;
                    fileStreamResponse.IsSuccess = true;
                }
                else
                {
                    // The parsed FileName can still carry quotes, so they are trimmed before the
                    // same last-dot split as above.
                    var fileInfo = (response.Content.Headers.ContentDisposition?.FileName)?.Trim('"');
                    if (string.IsNullOrEmpty(fileInfo))
                    {
                        fileStreamResponse.IsSuccess = false;
                        return fileStreamResponse;
                    }
                    var indexOfExtension = fileInfo.LastIndexOf(".", StringComparison.Ordinal) + 1;
                    fileStreamResponse.FileName = indexOfExtension > 0 ? fileInfo.Substring(0, indexOfExtension - 1) : fileInfo;
                    fileStreamResponse.FileExt = indexOfExtension > 0 ? fileInfo.Substring(indexOfExtension, fileInfo.Length - indexOfExtension) : string.Empty;
                    fileStreamResponse.IsSuccess = true;
                }

                using (var httpFile = await response.Content.ReadAsStreamAsync())
                {
                    await httpFile.CopyToAsync(fileStreamResponse.Stream);
                    // Rewinds so the caller reads the copied body from its start.
                    fileStreamResponse.Stream.Position = 0;
                }
                return fileStreamResponse;
            }
            else
            {
                var dataResponse = new StreamDataResponse();
                using (var httpFile = await response.Content.ReadAsStreamAsync())
                {
                    await httpFile.CopyToAsync(dataResponse.Stream);
                    dataResponse.Stream.Position = 0;
                }
                return dataResponse;
            }
        }

        /// <summary>
        /// Idempotent: later calls do nothing. Disposing the HttpClient also disposes the handler
        /// it was built over, including a caller-supplied CustomClientHandler.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _client?.Dispose();
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            dispose(true);
        }
    }
}
