/*
 * Authentication settings that UpdateAuthCredentials turns into the Authorization header: a custom
 * header overrides a bearer token, which overrides basic credentials. Headers are added to every
 * request.
 */
using System.Net.Http.Headers;
using ValdaDor.Shared.ServiceClient.Rest.Options.Credentials;

namespace ValdaDor.Shared.ServiceClient.Rest.Options
{
    public sealed class ClientAuthOptions
    {
        public BasicCredentials BasicAuthCredentials { get; set; }

        public string BearerAuthToken { get; set; }

        public AuthenticationHeaderValue CustomAuthenticationHeader { get; set; }

        public Header[] Headers{ get; set; }
    }
}
