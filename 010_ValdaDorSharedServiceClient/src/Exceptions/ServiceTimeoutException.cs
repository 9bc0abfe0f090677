using System;

namespace ValdaDor.Shared.ServiceClient.Exceptions
{
    /// <summary>
    /// The call did not finish within the client's timeout.
    /// </summary>
    [Serializable]
    public class ServiceTimeoutException : Exception
    {
        public ServiceTimeoutException(string message, Exception exception) : base(message, exception)
        {
        }
    }
}
