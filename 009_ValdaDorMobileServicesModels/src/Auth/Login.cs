/*
 * Login request: credentials, the app type as a byte, and the caller's remote IP address.
 */
namespace ValdaDor.Mobile.Services.Models.Auth
{
    public class Login
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public byte AppType { get; set; }
        public string RemoteIpAddress { get; set; }
    }
}
