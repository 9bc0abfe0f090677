/*
 * Declares the authentication REST calls. Sign-in goes through OldMobileServiceLogin with the
 * older login models and no session. Password reset, registration, app versions and SSO settings
 * also take no session, while logout, password rules, password update and session refresh take the
 * session Guid.
 */
using System.Threading.Tasks;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Login;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Login;
using ValdaDor.Mobile.Services.Models.Auth;
using ValdaDor.Mobile.Services.Models.Login;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for sign-in on the older mobile service, logout, passwords, session refresh,
    /// app versions and SSO settings.
    /// </summary>
    public interface IAuthServiceClient
    {
        Task<UserLoginResponseModel> OldMobileServiceLogin(UserLoginRequestModel userModel);
        Task Logout(System.Guid sessionUid);
        Task<ForgotPassword> ForgotPassword(string emailAddress);
        /// <summary>
        /// Sends and receives the same Register type.
        /// </summary>
        Task<ValdaDor.Mobile.Services.Models.Auth.Register> Register(ValdaDor.Mobile.Services.Models.Auth.Register request);
        Task<PasswordRequirements> GetPasswordRules(System.Guid sessionUid);
        Task UpdatePassword(System.Guid sessionUid, ValdaDor.Mobile.Services.Models.Auth.UpdatePassword request);
        Task<RefreshToken> RefreshSession(System.Guid sessionUid);
        Task<MobileAppVersion> GetMobileAppVersions();
        Task<SsoSettings> GetSsoSettings(string emailAddress, bool isLeisure, bool isMobile);
    }
}
