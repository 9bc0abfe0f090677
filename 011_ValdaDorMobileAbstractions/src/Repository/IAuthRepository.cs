/*
 * Contract for sign-in and session work: Login and GetLoggedInUser return a LoginResult, password
 * reset uses ForgotPasswordReset, RequestOtp and UpdatePassword, and session values, the app
 * version and SSO settings are fetched or set here.
 */
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Version;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Sign-in, session and credential operations. Failures come back as results with a
    /// FailureType and a message for the user.
    /// </summary>
    public interface IAuthRepository
    {
        Task<LoginResult> Login(LoginContext userDetails);
        Task<string> GetLastLoggedInUserName();
        Task<LoginResult> GetLoggedInUser();
        Task DeleteUserCredentials();
        /// <summary>
        /// clearUserData defaults to false, so a plain Logout does not ask for user data to be
        /// cleared.
        /// </summary>
        Task<ResultBase> Logout(bool clearUserData = false);
        Task<ResultBase> ForgotPasswordReset(string emailAddress);
        Task<ResultString> RequestOtp(RegisterOtpContext context);
        Task<Result<PasswordRequirements>> GetPasswordResetRules();
        Task<ResultBase> UpdatePassword(string otpPassword, string newPassword);
        Task<Result<AppVersion>> RefreshSession();
        Task<Result<AppVersion>> GetAppVersion();
        Task<Result<SsoSettings>> GetSsoSettings(string emailAddress);
        /// <summary>
        /// Sets the session Guid together with the company id, Guid and name in one call.
        /// </summary>
        Task<ResultBase> SetSessionValues(Guid sessionGuid, int companyId, Guid companyGuid, string companyName);
    }
}
