/*
 * Login result with a token, the full user details, a success flag and a message.
 */
namespace ValdaDor.Mobile.Services.Models.Auth
{
    public class LoginOutcome 
    {
        public string Token { get; set; }
        public LoginUserFull User { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
