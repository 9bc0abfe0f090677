/*
 * A single name/value pair that getRequestMessage adds to request headers, either for every
 * request through ClientAuthOptions.Headers or for one call.
 */
using System;

namespace ValdaDor.Shared.ServiceClient.Rest.Options
{
    public sealed class Header
    {
        public string Name { get; }
        public string Value { get; }

        public Header(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            
            // Blank values are rejected, so a header with an empty value cannot be expressed with
            // this type. Every failure raises ArgumentNullException.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            Name = name;
            Value = value;
        }
    }
}
