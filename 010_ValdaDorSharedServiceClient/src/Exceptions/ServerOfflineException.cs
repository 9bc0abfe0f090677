/*
 * A serializable exception type that carries a message and, optionally, the exception that caused
 * it.
 */
using System;

namespace ValdaDor.Shared.ServiceClient.Exceptions
{
    [Serializable]
    public class ServerOfflineException : Exception
    {
        /// <summary>
        /// Passes the causing exception to the base class, where it becomes InnerException.
        /// </summary>
        public ServerOfflineException(string message, Exception exception) : base(message, exception)
        {
        }

        public ServerOfflineException(string message) : base(message)
        {
        }
    }
}
