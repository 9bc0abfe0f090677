/*
 * Wraps one SignalR hub connection for calling hub methods and receiving server pushes. Setup
 * builds the connection with these settings: a session header, Newtonsoft JSON payloads with enums
 * as strings, and optionally automatic reconnect, console tracing and relaxed certificate checks.
 * Connect then starts the connection. AddResponse binds server-to-client handlers, keyed by method
 * name so they can be disposed together. The SendRequest overloads invoke hub methods with zero to
 * four non-null arguments. Setup must run first, because every member except Connect uses
 * Connection without a null check.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Security;
using System.Threading.Tasks;
using ValdaDor.Shared.ServiceClient.Base;

namespace ValdaDor.Shared.ServiceClient.Socket
{
    public class RealTimeService : ServiceClientBase
    {
        /// <summary>
        /// Hub method invoked with no arguments each time the client reconnects automatically.
        /// </summary>
        private const string OnReconnectedAsyncMethod = "OnReconnectedAsync";

        /// <summary>
        /// Maps a client method name to the handle returned by Connection.On; disposing a handle
        /// unregisters that handler. Setup replaces it with an empty map whenever it builds a new
        /// connection.
        /// </summary>
        private ConcurrentDictionary<string, IDisposable> _activateMethods;

        protected HubConnection Connection;
        public RealTimeService()
        {
            _activateMethods = new ConcurrentDictionary<string, IDisposable>();
        }

        /// <summary>
        /// The form the hub services call: autoReconnect false leaves a dropped connection closed until
        /// Connect is called again; secured false accepts self-signed certificates.
        /// </summary>
        public void Setup(string domain, string hubPath, Guid arguments, bool autoReconnect, bool secured = false)
        {
            // Note the inversion: secured false becomes allowSelfSignedSsl true, and logging is
            // always off. For example, Setup(d, p, id, true) gives allowSelfSignedSsl true and
            // autoReconnect true.
            Setup(domain, hubPath, arguments, false, !secured, autoReconnect);
        }

        public void Setup(string domain, string hubPathExclDomain, Guid sessionUid, bool enableLogging, bool allowSelfSignedSsl, bool autoReconnect = true)
        {
            // A connection is rebuilt only when none exists or it is not Connected. Calling this
            // while connected keeps the old connection and ignores every argument, including a
            // different session id.
            if (Connection == null || Connection.State != HubConnectionState.Connected)
            {
                _activateMethods = new ConcurrentDictionary<string, IDisposable>();

                // setup hub connection
                IHubConnectionBuilder connectionBuilder = new HubConnectionBuilder();
                connectionBuilder = connectionBuilder.WithUrl(domain + hubPathExclDomain,
                    opts =>
                    {
                        opts.Headers.Add("Travel-UID", sessionUid.ToString());

                        // The factory gets the transport's default handler and returns it
                        // unchanged. The certificate callback is attached only when that handler
                        // is an HttpClientHandler.
                        opts.HttpMessageHandlerFactory = message =>
                        {
                            if (message is HttpClientHandler clientHandler)
                            {
                                // Only two cases are accepted: no errors, or only chain errors. A
                                // name mismatch or a missing certificate is still rejected.
                                if (allowSelfSignedSsl)
                                {
                                    // accept self-signed certificates
                                    clientHandler.ServerCertificateCustomValidationCallback +=
                                    (sender, certificate, chain, sslPolicyErrors) =>
                                        sslPolicyErrors == SslPolicyErrors.None ||
                                        sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors;
                                }
                                return message;
                            }

                            return message;
                        };
                    }
                ).AddNewtonsoftJsonProtocol(options =>
                {
                    // With DefaultContractResolver, property names go over the wire as declared in
                    // C# rather than camel-cased, so the hub must use the same names.
                    options.PayloadSerializerSettings.ContractResolver = new DefaultContractResolver();
                    // Enums are written and read as their names rather than numbers.
                    options.PayloadSerializerSettings.Converters.Add(new StringEnumConverter());
                });

                if (autoReconnect)
                {
                    // Without this, a dropped connection stays closed and the Reconnected event
                    // never fires.
                    connectionBuilder = connectionBuilder.WithAutomaticReconnect();
                }

                if (enableLogging)
                {
                    connectionBuilder = connectionBuilder.ConfigureLogging(logging =>
                    {
                        logging.AddConsole();
                        logging.SetMinimumLevel(LogLevel.Trace);
                    });
                }

                // Build only creates the connection; nothing is opened until Connect calls
                // StartAsync.
                Connection = connectionBuilder.Build();
            }
        }

        public async Task Connect()
        {
            // Connect before Setup fails here rather than with a null dereference.
            if (Connection == null)
            {
                throw new ArgumentNullException(nameof(Connection), message: "Connection cannot be null");
            }

            // An already connected client returns early, so the Reconnected handler is not added
            // again on this path.
            if (Connection.State == HubConnectionState.Connected)
            {
                return;
            }

            try
            {
                // Subscribed before StartAsync so that any reconnect after start triggers the
                // notification; Disconnect removes it.
                Connection.Reconnected += OnConnectionReconnected;
                await Connection.StartAsync();
            }
            catch (Exception ex)
            {
                // Any failure from StartAsync is rethrown as the exception CreateRequiredException
                // builds from it.
                throw CreateRequiredException(ex);
            }
        }

        /// <summary>
        /// The argument is the new connection id and is ignored; only the fixed hub method is
        /// invoked.
        /// </summary>
        private async Task OnConnectionReconnected(string arg)
        {
            await SendRequest(OnReconnectedAsyncMethod);
        }

        #region Smaller send/receive

        /// <summary>
        /// The first handler registered for a name wins. A later call with the same name returns
        /// silently, even with a different payload type or action.
        /// </summary>
        public void AddResponse<TResponse>(string methodName, Action<TResponse> responseAction)
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));

            if (responseAction == null)
                throw new ArgumentNullException(nameof(responseAction));

            if (_activateMethods.ContainsKey(methodName))
                return;

            var method = Connection.On(methodName, responseAction);

            _activateMethods.TryAdd(methodName, method);
        }

        /// <summary>
        /// The new() constraint requires a parameterless constructor on the request type; the null
        /// check matters only for reference types.
        /// </summary>
        public async Task SendRequest<TRequest>(string methodName, [NotNull] TRequest request) where TRequest : new()
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));

            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // Completes when the hub method finishes; a server-side error surfaces here as an
            // exception.
            await Connection.InvokeAsync(methodName, request);
        }

        /// <summary>
        /// Invokes the hub method with no arguments and deserializes its result into TResponse.
        /// </summary>
        public async Task<TResponse> SendRequest<TResponse>(string methodName)
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));

            return await Connection.InvokeAsync<TResponse>(methodName);
        }

        /// <summary>
        /// Disposing each handle unregisters its handler from the connection. Clearing the map then
        /// lets the same names be registered again through AddResponse.
        /// </summary>
        public void ClearResponses()
        {
            foreach (var method in _activateMethods)
            {
                method.Value.Dispose();
            }

            _activateMethods.Clear();
        }

        #endregion

        #region Send/receive variations

        /// <summary>
        /// One-argument variant that also returns the hub method's result; the later overloads
        /// extend the same checks to two, three and four arguments.
        /// </summary>
        public async Task<TResponse> SendRequest<TRequest, TResponse>(string methodName, [NotNull] TRequest request) where TRequest : new() where TResponse : new()
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));

            if (request == null)
                throw new ArgumentNullException(nameof(request));

            return await Connection.InvokeAsync<TResponse>(methodName, request);
        }

        public async Task<TResponse> SendRequest<TRequestArg1, TRequestArg2, TResponse>(string methodName, [NotNull] TRequestArg1 arg1, [NotNull] TRequestArg2 arg2) 
            where TRequestArg1 : new() 
            where TRequestArg2 : new() 
            where TResponse : new()
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));

            if (arg1 == null)
                throw new ArgumentNullException(nameof(arg1));
            
            if (arg2 == null)
                throw new ArgumentNullException(nameof(arg2));

            return await Connection.InvokeAsync<TResponse>(methodName, arg1, arg2);
        }

        public async Task<TResponse> SendRequest<TRequestArg1, TRequestArg2, TRequestArg3, TResponse>(string methodName, [NotNull] TRequestArg1 arg1, [NotNull] TRequestArg2 arg2, [NotNull] TRequestArg3 arg3)
            where TRequestArg1 : new()
            where TRequestArg2 : new()
            where TRequestArg3 : new()
            where TResponse : new()
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));

            if (arg1 == null)
                throw new ArgumentNullException(nameof(arg1));

            if (arg2 == null)
                throw new ArgumentNullException(nameof(arg2));

            if (arg3 == null)
                throw new ArgumentNullException(nameof(arg3));

            return await Connection.InvokeAsync<TResponse>(methodName, arg1, arg2, arg3);
        }

        public async Task<TResponse> SendRequest<TRequestArg1, TRequestArg2, TRequestArg3, TRequestArg4, TResponse>(string methodName, [NotNull] TRequestArg1 arg1, [NotNull] TRequestArg2 arg2, [NotNull] TRequestArg3 arg3, [NotNull] TRequestArg4 arg4)
            where TRequestArg1 : new()
            where TRequestArg2 : new()
            where TRequestArg3 : new()
            where TRequestArg4 : new()
            where TResponse : new()
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));

            if (arg1 == null)
                throw new ArgumentNullException(nameof(arg1));

            if (arg2 == null)
                throw new ArgumentNullException(nameof(arg2));

            if (arg3 == null)
                throw new ArgumentNullException(nameof(arg3));

            if (arg4 == null)
                throw new ArgumentNullException(nameof(arg4));

            return await Connection.InvokeAsync<TResponse>(methodName, arg1, arg2, arg3, arg4);
        }

        /// <summary>
        /// Invokes with no arguments and no result; OnConnectionReconnected uses this overload.
        /// </summary>
        public async Task SendRequest(string methodName)
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));

            await Connection.InvokeAsync(methodName);
        }
        #endregion

        public async Task Disconnect()
        {
            // An already disconnected connection returns early, so its registrations and
            // Reconnected subscription stay in place.
            if (Connection.State == HubConnectionState.Disconnected)
            {
                return;
            }

            // Disposing stops the connection. Registrations are then dropped from the map without
            // disposing their handles, and the next Setup sees a non-Connected connection and
            // builds a new one.
            await Connection.DisposeAsync();

            _activateMethods.Clear();
            Connection.Reconnected -= OnConnectionReconnected;
        }
    }
}
