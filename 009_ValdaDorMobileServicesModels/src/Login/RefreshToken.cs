/*
 * Holds the result of a token refresh: a new access token, the full user, and the minimum and
 * current app versions for each platform.
 */
using ValdaDor.Mobile.Services.Models.Auth;

namespace ValdaDor.Mobile.Services.Models.Login
{
    public class MobileAppVersion
    {
        public string MinimumAndroid { get; set; }
        public string MinimumIos { get; set; }
        public string CurrentAndroid { get; set; }
        public string CurrentIos { get; set; }
    }

    public class RefreshToken
    {
        public MobileAppVersion MobileAppVersion { get; set; } = null;
        public string AccessToken { get; set; } = null;
        /// <summary>
        /// User starts as an empty object, while the token and version start null.
        /// </summary>
        public LoginUserFull User { get; set; } = new LoginUserFull();
    }
}
