using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Version;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Services.Models.Auth;
using ValdaDor.Mobile.Services.Models.Login;
using Newtonsoft.Json;
using ValdaDor.Mobile.Models.Old.Models;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Login;
using ValdaDor.Shared.ServiceClient.Exceptions;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login;
using PasswordRequirements = ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password.PasswordRequirements;
using SsoSettings = ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login.SsoSettings;
using User = ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld.User;
using CurrentLoggedInUser = ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld.CurrentLoggedInUser;
using Company = ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld.Company;
using OldUserLoginResponseModel = ValdaDor.Mobile.Models.Old.Models.Inbound.Login.UserLoginResponseModel;

namespace ValdaDor.Mobile.Repository.Mappers
{
    /// <summary>
    /// Static helpers that turn backend auth replies into Result objects. Each ...ToSuccess method
    /// checks for a null reply before mapping, and each ...ToFailure method builds a failed result
    /// with no payload.
    /// </summary>
    public class AuthMapper : BaseMapper
    {
        #region RefreshToken / About

        /// <summary>
        /// Map from response to minimum required version and current version
        /// </summary>
        /// <param name="response">Responce containing a refresh token</param>
        /// <returns></returns>
        public static Result<AppVersion> RefreshTokenAndAppVersionToSuccess(RefreshToken? response)
        {
            // A null reply is returned as unsuccessful with FailureType.Default, so callers cannot
            // use the failure type alone to tell an empty reply from a successful call.
            if (response == null)
            {
                return new Result<AppVersion>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty",
                    failureType: FailureType.Default);
            }


            // All four version strings must be present. If MobileAppVersion is missing, the
            // null-conditional makes every check see null, so a reply without the version block is
            // reported as missing config and not thrown.
            if (string.IsNullOrEmpty(response.MobileAppVersion?.MinimumAndroid) ||
                string.IsNullOrEmpty(response.MobileAppVersion?.MinimumIos) ||
                string.IsNullOrEmpty(response.MobileAppVersion?.CurrentAndroid) ||
                string.IsNullOrEmpty(response.MobileAppVersion?.CurrentIos))
            {
                return new Result<AppVersion>(false, false, null, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured), FailureType.Default);
            }


            // Past the check above, MobileAppVersion and all four strings are known to be
            // non-empty, so they are copied without further null handling.
            var refreshToken = new AppVersion()
            {
                MinimumAndroid = response.MobileAppVersion.MinimumAndroid,
                MinimumIos = response.MobileAppVersion.MinimumIos,
                CurrentAndroid = response.MobileAppVersion.CurrentAndroid,
                CurrentIos = response.MobileAppVersion.CurrentIos,
                
            };

            return new Result<AppVersion>(
                isSuccess: true,
                hasCachedData: true,
                data: refreshToken,
                userMessage: $"Successfully mapped mobile version",
                failureType: FailureType.Default);
        }

        /// <summary>
        /// Failure message for setting the refresh token or minimum app version or retrieving the link for updating the app
        /// </summary>
        /// <param name="failureType">type of failure #see enum</param>
        /// <param name="exception">exception if there is one thrown</param>
        /// <param name="userMessage">Message to display to the user</param>
        /// <returns></returns>
        public static Result<AppVersion> RefreshTokenAndAppVersionToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<AppVersion>(
                isSuccess: false, 
                hasCachedData: false, 
                data: null, 
                userMessage: userMessage, 
                failureType: failureType, 
                exception: exception);
        }

        /// <summary>
        /// Map from response to minimum required version and current version
        /// </summary>
        /// <param name="response">Responce containing the mobile app versions</param>
        /// <returns></returns>
        public static Result<AppVersion> MobileAppVersionToSuccess(MobileAppVersion? response)
        {
            // Same contract as the refresh token mapping, but the version block arrives directly
            // and not nested inside a token reply.
            if (response == null)
            {
                return new Result<AppVersion>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty",
                    failureType: FailureType.Default);
            }

                // Any one empty version string rejects the whole reply. A partial AppVersion is
                // never returned.
                if (string.IsNullOrEmpty(response.MinimumAndroid) ||
                    string.IsNullOrEmpty(response.MinimumIos) ||
                    string.IsNullOrEmpty(response.CurrentAndroid) ||
                    string.IsNullOrEmpty(response.CurrentIos))
            {
                return new Result<AppVersion>(false, false, null, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured), FailureType.Default);
            }

            var refreshToken = new AppVersion()
            {
                MinimumAndroid = response.MinimumAndroid,
                MinimumIos = response.MinimumIos,
                CurrentAndroid = response.CurrentAndroid,
                CurrentIos = response.CurrentIos
            };

            return new Result<AppVersion>(
                isSuccess: true,
                hasCachedData: true,
                data: refreshToken,
                userMessage: $"Successfully mapped mobile version",
                failureType: FailureType.Default);
        }

        /// <summary>
        /// Failure message for setting the refresh token or minimum app version or retrieving the link for updating the app
        /// </summary>
        /// <param name="failureType">type of failure #see enum</param>
        /// <param name="exception">exception if there is one thrown</param>
        /// <param name="userMessage">Message to display to the user</param>
        /// <returns></returns>
        public static Result<AppVersion> MobileAppVersionToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<AppVersion>(
                isSuccess: false, 
                hasCachedData: false, 
                data: null, 
                userMessage: userMessage, 
                failureType: failureType, 
                exception: exception);
        }

        #endregion RefereshToken

        #region Login

        /// <summary>
        /// Map from response to User, this will return all relevant details of the user stored for profile and demographic information
        /// </summary>
        /// <param name="response">Users logged in details</param>
        /// <returns></returns>
        public static LoginResult UserLoginResponseModelToSuccess(OldUserLoginResponseModel? response)
        {
            // An empty reply is reported before any parsing, because the parsing below throws on
            // bad or missing values and does not fall back.
            if (response == null)
            {
                return new LoginResult(
                    false,
                    null,
                    "Response was empty",
                    FailureType.Default);
            }

            // Map String values to respective types
            var expiresIn = response.expires_in ?? 0;
            var accessToken = response.access_token ?? "";
            var issued = response.IssuedDate;
            var expiry = response.ExpiryDate;
            var tokenType = response.token_type ?? "";
            // The "" fallback does not prevent failure. Guid.Parse and Boolean.Parse throw
            // FormatException on an empty string, so a missing SessionUID or ForcePasswordReset
            // makes the whole mapping throw.
            var sessionUid = Guid.Parse(response.SessionUID ?? "");
            var forcePasswordReset = Boolean.Parse(response.ForcePasswordReset ?? "");

            var firstName = response.UserFirstName ?? "";
            var lastName = response.UserLastName ?? "";
            // This uses the raw response fields and not the defaulted locals. A missing first name
            // gives a full name with a leading space, for example " Smith".
            var fullName = response.UserFirstName + " " + response.UserLastName;
            var user = response.UserGuid ?? "";

            // The IDs are kept as strings here and parsed inside the initializer below. An empty
            // or non-numeric UserID or CompanyID throws there.
            var userId = response.UserID ?? "";
            var companyId = response.CompanyID ?? "";
            var companyName = response.CompanyName ?? "";
            var companyUid = response.CompanyUID ?? "";

            var helpdeskEmail = response.ECCHelpdeskEmail ?? "";
            // Despite the variable names, these hold the two ECC telephone numbers and not emails.
            var helpdeskEmail2 = response.ECCHelpdeskTelephone ?? "";
            var helpdeskContact2 = response.ECCHelpdeskTelephone2 ?? "";
            var tmcHelpdeskEmail = response.TMCHelpdeskEmail ?? "";
            var tmcHelpdeskContact = response.TMCHelpdeskTelephone ?? "";
            var tmcName = response.TMCName ?? "";

            var superUserEmail = response.SuperUserEmail ?? "";
            var superUserName = response.SuperUserName ?? "";
            var superUserContact = response.SuperUserPhoneNumber ?? "";

            // Everything inside this initializer parses strictly: DateTimeOffset.Parse on the
            // expiry and issue dates, Guid.Parse and Int32.Parse on the IDs. One malformed field
            // throws and no result is produced.
            var result = new CurrentLoggedInUser()
            {
                ExpiresIn = expiresIn,
                SessionUid = sessionUid,
                ForcePasswordReset = forcePasswordReset,
                AccessToken = new AccessToken()
                {
                    Token = accessToken,
                    ExpiryDate = DateTimeOffset.Parse(expiry),
                    IssueDate = DateTimeOffset.Parse(issued),
                    TokenType = tokenType
                },
                User = new User()
                {
                    FirstName = firstName,
                    LastName = lastName,
                    FullName = fullName,
                    UserGuid = Guid.Parse(user),
                    Id = Int32.Parse(userId)
                },
                Company = new Company()
                {
                    Id = Int32.Parse(companyId),
                    Name = companyName,
                    Uid = Guid.Parse(companyUid)
                },
                HelpDesk = new HelpDesk()
                {
                    EccHelpdeskEmail = helpdeskEmail,
                    EccHelpdeskTelephone = helpdeskEmail2,
                    EccHelpdeskTelephone2 = helpdeskContact2,
                    TmcHelpdeskEmail = tmcHelpdeskEmail,
                    TmcHelpdeskTelephone = tmcHelpdeskContact,
                    TmcName = tmcName
                },
                SuperUser = new SuperUser()
                {
                    Email = superUserEmail,
                    Name = superUserName,
                    PhoneNumber = superUserContact
                }
            };
            
            return new LoginResult(
                true,
                result,
                $"User successfully mapped",
                FailureType.Default);
        }

        /// <summary>
        /// Failure message for setting logging a user in if the response or structure of data if not right we return this to the BLL to handle
        /// </summary>
        /// <param name="failureType">type of failure #see enum</param>
        /// <param name="exception">exception if there is one thrown</param>
        /// <param name="userMessage">Message to display to the user</param>
        /// <returns></returns>
        public static LoginResult LoginErrorToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            // The caller's message is only the default. It is replaced below whenever the
            // exception is a ClientException.
            var result = new LoginResult(
                false,
                null,
                userMessage,
                failureType)
            {
                Exception = exception
            };

            // Check if exception is a client exception
            if (exception is not ClientException clientException)
            {
                // Non-client exceptions, or no exception at all, keep the caller's message and
                // leave RequiresNewVersion unset.
                return result;
            }

            // Check for response message type
            LoginExceptionModel? map;
            try
            {
                // The client exception's payload may not be a LoginExceptionModel, or may not be
                // JSON at all. Any deserialization error is swallowed, and the generic hint
                // message is used.
                map = JsonConvert.DeserializeObject<LoginExceptionModel>(clientException.RequestPayload);
            }
            catch
            {
                map = null;
            }

            // A ClientException always replaces the caller's message: with the server's error
            // description when there is one, otherwise with the fixed password hint.
            result.UserMessage = map != null && !string.IsNullOrEmpty(map.ErrorDescription) ? map.ErrorDescription : "Your log in attempt has failed. Hint: Your password might be CaSe SenSitive, To reset your password click on FORGOT PASSWORD.";
            // Whether a forced update is needed is found by a substring match on the message text.
            // Rewording the server message so it drops "latest version" turns this flag off.
            result.RequiresNewVersion = result.UserMessage.Contains("latest version");

            return result;
        }

        #region OTP

        /// <summary>
        /// Send OTP successful, returns masked email that the OTP was sent to
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static ResultString SendOtpResponseModelToSuccess(Register response)
        {
            // Success requires a non-empty address. A null reply and a reply with a blank email
            // both fall through to the same failure result.
            if (!string.IsNullOrEmpty(response?.EmailAddress))
                return new ResultString(
                    isSuccess: true,
                    hasCachedData: true,
                    data: response.EmailAddress,
                    userMessage: $"Successfully mapped requested OTP");

            return new ResultString(
                isSuccess: false,
                hasCachedData: false,
                data: "",
                userMessage: "Response was empty or failed",
                failureType: FailureType.Default); ;
        }

        /// <summary>
        /// Send OTP request failure, returns failure information
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="exception"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public static ResultString SendOtpResponseModelToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            // Unlike the empty-reply case above, which returns "", the result here is the literal
            // four-character text "null" and not a null reference.
            return new ResultString(
                isSuccess: false,
                hasCachedData: false,
                data: "null",
                userMessage: userMessage,
                failureType: failureType,
                exception: exception);
        }

        /// <summary>
        /// Reset password request successful, returns all password complexity and length requirements
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Result<PasswordRequirements> ResetPasswordResponseModelToSuccess(ValdaDor.Mobile.Services.Models.Auth.PasswordRequirements? response)
        {
            // A null reply gives a failed result. Otherwise every requirement field is copied as
            // sent, with no range or min/max consistency check.
            if (response == null)
            {
                return new Result<PasswordRequirements>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty",
                    failureType: FailureType.Default);
            }

            // The fully qualified name is needed because both the service model and the data model
            // are called PasswordRequirements.
            var passwordReq = new ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password.PasswordRequirements()
            {
                EnforceComplexPassword = response.EnforceComplexPassword,
                MinLength = response.MinLength,
                MaxLength = response.MaxLength,
                ValidateMinLength = response.ValidateMinLength,
                ValidateMaxLength = response.ValidateMaxLength
            };

            return new Result<ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password.PasswordRequirements>(
                isSuccess: true,
                hasCachedData: true,
                data: passwordReq,
                userMessage: $"Successfully mapped password requirements",
                failureType: FailureType.Default);
        }

        /// <summary>
        /// Reset password request failure, returns failure information
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="exception"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public static Result<PasswordRequirements> ResetPasswordResponseModelToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<PasswordRequirements>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception);
        }

        #endregion OTP

        #endregion Login

        #region Sso

        /// <summary>
        /// Map from response to Sso url, and sso availability
        /// </summary>
        /// <param name="response">Responce containing an sso url and sso availability</param>
        /// <returns></returns>
        public static Result<SsoSettings> SsoSettingsToSuccess(ValdaDor.Mobile.Services.Models.Auth.SsoSettings? response)
        {
            if (response == null)
            {
                return new Result<SsoSettings>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty",
                    failureType: FailureType.Default);
            }

            // UseSso, ForceSso and Url are copied unchecked, so a reply that forces SSO with an
            // empty Url is still reported as a success.
            var refreshToken = new SsoSettings()
            {
                UseSso = response.UseSso,
                ForceSso = response.ForceSso,
                Url = response.Url
            };

            return new Result<SsoSettings>(
                isSuccess: true,
                hasCachedData: true,
                data: refreshToken,
                userMessage: $"Successfully mapped sso settings",
                failureType: FailureType.Default);
        }

        /// <summary>
        /// Failure message for setting the sso settings or minimum app version or retrieving the link for updating the app
        /// </summary>
        /// <param name="failureType">type of failure #see enum</param>
        /// <param name="exception">exception if there is one thrown</param>
        /// <param name="userMessage">Message to display to the user</param>
        /// <returns></returns>
        public static Result<SsoSettings> SsoSettingsToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<SsoSettings>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception);
        }

        #endregion Sso
    }
}
