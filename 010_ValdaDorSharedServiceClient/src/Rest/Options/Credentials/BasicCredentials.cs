/*
 * Immutable user name and password pair that UpdateAuthCredentials encodes as a Basic
 * Authorization header.
 */
using System;

namespace ValdaDor.Shared.ServiceClient.Rest.Options.Credentials
{
    public sealed class BasicCredentials
    {
        public BasicCredentials(string userName, string password)
        {
            if (userName == null)
            {
                throw new ArgumentNullException(nameof(userName));
            }

            // A blank or whitespace-only value also raises ArgumentNullException, so the exception
            // type does not separate blank input from null.
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new ArgumentNullException(nameof(userName));
            }

            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            // The same rule applies to the password: " " is rejected just like null.
            if (string.IsNullOrWhiteSpace(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            UserName = userName;
            Password = password;
        }

        public string UserName { get; }
        public string Password { get; }
    }
}
