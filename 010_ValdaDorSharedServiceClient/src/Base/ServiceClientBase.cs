using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValdaDor.Shared.ServiceClient.Configuration;
using ValdaDor.Shared.ServiceClient.Exceptions;

namespace ValdaDor.Shared.ServiceClient.Base
{
    /// <summary>
    /// Base of the REST service clients and of RealTimeService. Every failure of a call is turned
    /// into one of the ValdaDor.Shared.ServiceClient.Exceptions types, which the repositories catch
    /// in this order: OAuth, Client, Server, ServiceClient, ServerOffline, ServiceTimeout.
    /// </summary>
    public abstract class ServiceClientBase
    {
        /// <summary>
        /// requestPayload, what the call sent (e.g. as JSON), is kept on the exception for the error
        /// log.
        /// </summary>
        protected Exception CreateRequiredException(Exception exception, string requestPayload = null)
        {
            switch (exception)
            {
                case ServiceClientException _:
                case ServerOfflineException _:
                case ServiceTimeoutException _:
                    return exception;
                case HttpClientException httpException:
                    if (httpException.StatusCode == HttpStatusCode.Unauthorized || httpException.StatusCode == HttpStatusCode.Forbidden)
                    {
                        return new OAuthException(httpException, requestPayload);
                    }

                    return (int)httpException.StatusCode >= 500 ? new ServerException(httpException, requestPayload) : new ClientException(httpException, requestPayload);
                case TaskCanceledException _:
                case TimeoutException _:
                    // HttpClient reports its own timeout as a cancelled task.
                    return new ServiceTimeoutException("The service did not answer in time.", exception);
                case HttpRequestException _:
                case WebException _:
                    return new ServerOfflineException("The server could not be reached. Please try again later.", exception);
                case JsonException _:
                    return new ServiceClientException("The service answered with data that could not be read.", exception, requestPayload);
                default:
                    return new ServiceClientException("The service call failed.", exception, requestPayload);
            }
        }
    }

    /// <summary>
    /// A service client built with its service settings (the domains it calls).
    /// </summary>
    public abstract class ServiceClientBase<TConfiguration> : ServiceClientBase where TConfiguration : IServiceConfiguration
    {
        protected ServiceClientBase(TConfiguration serviceConfiguration)
        {
            ServiceConfiguration = serviceConfiguration;
        }

        protected TConfiguration ServiceConfiguration { get; }
    }
}
