/*
 * Wraps the auth service client with device and server availability checks, turns service errors
 * into typed failure results with localized messages, and keeps the signed-in user record in the
 * local cache. Most public calls follow one pattern: if the device is offline they return an
 * Offline failure; otherwise they ask FetchServerConfig whether the server is reachable, call the
 * service, map the response to a success result, and catch each exception type into a matching
 * FailureType. The cached CurrentLoggedInUser entry is the shared state: Login writes it,
 * UpdatePassword, RefreshSession and SetSessionValues rewrite it, and DeleteUserCredentials and
 * Logout remove it. Calls that need a session id (GetPasswordResetRules, UpdatePassword,
 * RefreshSession) read it from that stored user, so they depend on an earlier successful Login.
 * For non-SSO logins the password is also kept in SecureStorage, keyed by email address.
 */
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Login;
using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Version;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xamarin.Essentials;
using Register = ValdaDor.Mobile.Services.Models.Auth.Register;
using UpdatePassword = ValdaDor.Mobile.Services.Models.Auth.UpdatePassword;
using CurrentLoggedInUser = ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld.CurrentLoggedInUser;

namespace ValdaDor.Mobile.Repository.Repository.Auth
{
    /// <summary>
    /// Service errors inside the try blocks come back as failure results that carry a FailureType
    /// and a localized user message, not as exceptions. Catch clauses are tried in order, and the
    /// final Exception clause turns anything left into FailureType.Exception.
    /// </summary>
    public class AuthRepository : RepositoryBase, IAuthRepository
    {
        /// <summary>
        /// Used for every server call: login, logout, forgot password, OTP registration, password
        /// rules and update, session refresh, app versions and SSO settings.
        /// </summary>
        private readonly IAuthServiceClient _authServiceClient;
        /// <summary>
        /// Used only by Logout, to deregister the device's push token for the session being ended.
        /// </summary>
        private readonly IPushNotificationRepository _pushNotificationRepository;

        /// <summary>
        /// The cache manager goes to the base class and is read back here through CacheManager.
        /// Every cache read and write in this class goes through that one instance.
        /// </summary>
        public AuthRepository(ICacheManager cacheManager, IAuthServiceClient authServiceClient, IPushNotificationRepository pushNotificationRepository) : base(cacheManager)
        {
            _authServiceClient = authServiceClient;
            _pushNotificationRepository = pushNotificationRepository;
        }

        /// <summary>
        /// Online, this checks the server, sends the credentials with the "password" grant type and
        /// maps the response to a user record. It then points remote config and logging at that
        /// user, clears the cache if a different user signed in last, stores the password and
        /// caches the user. Offline, it returns the already cached user as a success with
        /// HasCachedData set, so a user who signed in before can keep working without a connection.
        /// </summary>
        public async Task<LoginResult> Login(LoginContext userDetails)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    // If the server reports itself unavailable, the call returns an Offline
                    // failure carrying the server's own message, and no request is sent.
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return AuthMapper.LoginErrorToFailure(FailureType.Offline, userMessage: serverOffline.Message);

                    // Null context fields become empty strings, so the request never carries nulls
                    // for them. Password and EmailAddress themselves must be non-null, because
                    // their Value is read directly. The SSO flag and logout URL are sent in the
                    // IsSarbLogin and SarbLogoutUrl fields.
                    var response = await _authServiceClient.OldMobileServiceLogin(new UserLoginRequestModel
                    {
                        Platform = userDetails.Manufacturer ?? "",
                        AppVersion = userDetails.AppVersion ?? "",
                        IsOtpLogin = userDetails.IsOtpLogin,
                        IsSarbLogin = userDetails.IsSsoLogin,
                        Password = userDetails.Password.Value ?? "",
                        SarbLogoutUrl = userDetails.SsoLogoutUrl ?? "",
                        Username = userDetails.EmailAddress.Value ?? "",
                        GrantType = "password"
                    });

                    LoginResult loggedInUser = AuthMapper.UserLoginResponseModelToSuccess(response);
                    // The email comes from what the user typed, not from the service response, and
                    // it replaces whatever the mapper put there.
                    loggedInUser.CurrentLoggedInUser.User.EmailAddress = userDetails.EmailAddress.Value ?? "";

                    // For SSO logins an Sso record with the logout URL is attached, and
                    // ForcePasswordReset is cleared. A user record from this path therefore never
                    // asks an SSO user for a password reset.
                    if (userDetails.IsSsoLogin)
                    {
                        loggedInUser.CurrentLoggedInUser.Sso = new Sso
                        {
                            IsSsoLogin = true,
                            LogoutUrl = userDetails.SsoLogoutUrl
                        };
                        loggedInUser.CurrentLoggedInUser.ForcePasswordReset = false;
                    }

                    // A mapped failure returns a generic unexpected-error failure before remote
                    // config, logging or the cache are touched. None of the earlier session state
                    // is changed.
                    if (loggedInUser.HasFailed)
                        return AuthMapper.LoginErrorToFailure(FailureType.Exception, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));

                    // Remote config and logging get the new user before any cache writes, and
                    // RefreshSession repeats the same two steps after it renews a session.
                    await RemoteConfigManager.Current.Initialise(loggedInUser.CurrentLoggedInUser);
                    LoggingManager.Current.SetUser(loggedInUser.CurrentLoggedInUser);

                    var lastLoginEmailAddress = await CacheManager.GetStoredObject<string>(CacheStorageType.Local, CacheStorageKeyType.LastLoggedInUser);
                    if (lastLoginEmailAddress == null || !lastLoginEmailAddress.Equals(userDetails.EmailAddress.Value))
                    {
                        await CacheManager.ClearAll();
                        // With a null email nothing is stored, so LastLoggedInUser stays missing
                        // and the next login clears the cache again.
                        if (userDetails.EmailAddress.Value != null)
                            await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.LastLoggedInUser, CacheStoreExpiryTimeType.Permanent, userDetails.EmailAddress.Value);
                    }

                    if (!userDetails.IsSsoLogin)
                    {
                        // The email address is the SecureStorage key, and DeleteUserCredentials
                        // and Logout remove the password by that same key. SSO logins store no
                        // password.
                        await SecureStorage.SetAsync(userDetails.EmailAddress.Value, userDetails.Password.Value);
                    }

                    // This must come after the ClearAll above. Inserted earlier, the new user
                    // record would be wiped by the clear.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser, CacheStoreExpiryTimeType.Default, loggedInUser.CurrentLoggedInUser);

                    return loggedInUser;

                }
                catch (OAuthException e)
                {
                    // Login also logs OAuth errors. The other methods return OAuth failures
                    // without logging them.
                    LogServiceClientException(e);
                    return AuthMapper.LoginErrorToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException e)
                {
                    LogServiceClientException(e);
                    return AuthMapper.LoginErrorToFailure(FailureType.ClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException e)
                {
                    LogServiceClientException(e);
                    return AuthMapper.LoginErrorToFailure(FailureType.ServerException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException e)
                {
                    LogServiceClientException(e);
                    return AuthMapper.LoginErrorToFailure(FailureType.ServiceClientException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException e)
                {
                    // On a timeout, a previously cached user turns the failure into an
                    // offline-mode success with that user, and nothing is logged. Unlike the
                    // device-offline branch, HasCachedData is not set here. Only when no user is
                    // cached is the timeout logged and returned as a failure.
                    var currentUser = await CacheManager.GetStoredObject<CurrentLoggedInUser>(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser);
                    if (currentUser != null)
                        return new LoginResult(true, currentUser, LocalizationHelper.Localize(LocalizationKey.LoginOfflineModeSuccess), FailureType.Default);

                    LogServiceClientException(e);
                    return AuthMapper.LoginErrorToFailure(FailureType.ServiceTimeoutException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception e)
                {
                    LogServiceClientException(e);
                    return AuthMapper.LoginErrorToFailure(FailureType.Exception, e, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                try
                {
                    // Passes false, the same value GetLoggedInUser passes when the device is
                    // offline. Only an OAuthException is turned into a failure here; any other
                    // exception from the lookup reaches the caller.
                    var currentUser = await GetCurrentLoggedInUser(false);
                    return new LoginResult(true, currentUser, LocalizationHelper.Localize(LocalizationKey.LoginOfflineModeSuccess), FailureType.Default)
                    {
                        HasCachedData = true
                    };
                }
                catch (OAuthException e)
                {
                    return AuthMapper.LoginErrorToFailure(FailureType.OAuthAuthorizationException, e, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
            }
        }

        /// <summary>
        /// Returns the email stored permanently by Login, or by Logout with clearUserData. It is
        /// null if none was ever stored, and it can be "" after a Logout that found no earlier
        /// email.
        /// </summary>
        public async Task<string> GetLastLoggedInUserName()
        {
            var lastLoginEmailAddress = await CacheManager.GetStoredObject<string>(CacheStorageType.Local, CacheStorageKeyType.LastLoggedInUser);
            return lastLoginEmailAddress;
        }

        /// <summary>
        /// "No user logged in" is a failure with FailureType.Default. Callers tell it apart from
        /// errors by HasFailed alone.
        /// </summary>
        public async Task<LoginResult> GetLoggedInUser()
        {
            try
            {
                // IsDeviceOnline() is passed straight through, so this lookup gets true when
                // online and false when offline. An OAuthException from it is the "no user" case
                // below.
                CurrentLoggedInUser user = await GetCurrentLoggedInUser(IsDeviceOnline());

                return new LoginResult(true, user, "Successfully retrieved logged in user", FailureType.Default);
            }
            catch (OAuthException)
            {
                return new LoginResult(false, null, "No user logged in", FailureType.Default);
            }
        }

        /// <summary>
        /// Local only: removes the stored password, the cached user and the cached push details.
        /// There is no server call, and LastLoggedInUser is kept.
        /// </summary>
        public async Task DeleteUserCredentials()
        {
            var currentUser = await GetLoggedInUser();

            // With no signed-in user, CurrentLoggedInUser is null, the null-conditional yields
            // null and the SecureStorage removal is skipped. The two cache removals below still
            // run.
            if (!string.IsNullOrEmpty(currentUser.CurrentLoggedInUser?.User.EmailAddress))
            {
                SecureStorage.Remove(currentUser.CurrentLoggedInUser?.User.EmailAddress);
            }
            await CacheManager.RemoveObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser);
            await CacheManager.RemoveObject(CacheStorageType.Local, CacheStorageKeyType.CurrentPushNotificationDetails);
        }

        /// <summary>
        /// If the device is offline, this returns an Offline failure and leaves local state
        /// untouched. Online, it removes the password and the cached user and can clear the cache
        /// while keeping the last email. The push deregistration and the server logout run only
        /// when the server reports itself online. When the server is unavailable the logout is
        /// therefore local only, but it still reports success.
        /// </summary>
        public async Task<ResultBase> Logout(bool clearUserData = false)
        {
            if (IsDeviceOnline())
            {
                var serverOffline = FetchServerConfig();
                
                try
                {
                    var currentUser = await CacheManager.GetStoredObject<CurrentLoggedInUser>(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser);
                    // Push details are read before any removal, because the ClearAll below would
                    // drop them and the deregistration needs the token.
                    var pushDetails = await CacheManager.GetStoredObject<ValdaDor.Mobile.Services.Models.PushNotifications.UserDevice>(CacheStorageType.Local, CacheStorageKeyType.CurrentPushNotificationDetails);
                    
                    // With no cached user there is nothing to end, and the result is a plain
                    // success with no side effects.
                    if (currentUser == null)
                        return new ResultBase(true, false, "Successfully logged out", FailureType.Default, null);
                    
                    // The password is keyed by the cached user's email, which matches the key
                    // Login wrote under.
                    SecureStorage.Remove(currentUser.User.EmailAddress);
                    await CacheManager.RemoveObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser);
                    
                    if (clearUserData)
                    {
                        // The last email is read before ClearAll and written back afterwards, so
                        // clearing user data keeps the remembered sign-in name. A null becomes "",
                        // and since "" never equals a real email, the next Login clears the cache
                        // again.
                        var lastLoginEmailAddress = await CacheManager.GetStoredObject<string>(CacheStorageType.Local, CacheStorageKeyType.LastLoggedInUser);
                        await CacheManager.ClearAll();
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.LastLoggedInUser, CacheStoreExpiryTimeType.Permanent, lastLoginEmailAddress ?? "");
                    }

                    // The session id comes from the user record captured before its cache entry
                    // was removed. Deregistration is skipped when no token is cached or the server
                    // is unavailable.
                    if (pushDetails != null && pushDetails.PushToken != null && serverOffline.IsOnline)
                        await _pushNotificationRepository.DeregisterFromPushNotifications(currentUser.SessionUid, pushDetails.PushToken);
                    
                    if (serverOffline.IsOnline)
                        await _authServiceClient.Logout(currentUser.SessionUid);

                    // Flush runs last, after every removal and insert above, including on the
                    // local-only path.
                    await CacheManager.Flush();

                    return new ResultBase(true, false, "Successfully logged out", FailureType.Default, null);
                }
                catch (OAuthException ex)
                {
                    // OAuth failures are returned without logging, as in the other non-login
                    // methods.
                    return BaseMapper.GenericResultToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return BaseMapper.GenericResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Success does not depend on the response body. A null response gives a success with a
        /// null message; otherwise the service's message is passed back.
        /// </summary>
        public async Task<ResultBase> ForgotPasswordReset(string emailAddress)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.Offline, userMessage: serverOffline.Message);

                    // No session is needed, so this works for a user who is not signed in.
                    var response = await _authServiceClient.ForgotPassword(emailAddress);

                    return new ResultBase(true, false, response?.Message, FailureType.Default, null);
                }
                catch (OAuthException ex)
                {
                    return BaseMapper.GenericResultToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }

        }

        /// <summary>
        /// Sends an OTP registration request by email or by mobile, depending on
        /// context.IsMobileOtp, and maps the response through AuthMapper.
        /// </summary>
        public async Task<ResultString> RequestOtp(RegisterOtpContext context)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return AuthMapper.SendOtpResponseModelToFailure(FailureType.Offline, userMessage: serverOffline.Message);

                    // Only one channel is filled in. For email OTP the three mobile fields are
                    // null; for mobile OTP the email is null. The country code comes from the
                    // selected country's DialingCode, or null if no country is set. GetDialCode
                    // and GetTelephoneNumber each get the same raw number, with "" if it is null.
                    var response = await _authServiceClient.Register(new Register
                    {
                        EmailAddress = context.IsMobileOtp ? null : context.EmailAddress.Value,
                        MobileCountryCode = context.IsMobileOtp ? context.MobileCountry.Value?.DialingCode : null,
                        MobileDialCode = context.IsMobileOtp ? TelephoneHelpers.GetDialCode(context.MobileNumber.Value ?? "") : null,
                        MobileTel = context.IsMobileOtp ? TelephoneHelpers.GetTelephoneNumber(context.MobileNumber.Value ?? "") : null
                    });

                    var result = AuthMapper.SendOtpResponseModelToSuccess(response);

                    return result;
                }
                catch (OAuthException ex)
                {
                    return AuthMapper.SendOtpResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SendOtpResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SendOtpResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SendOtpResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SendOtpResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SendOtpResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return AuthMapper.SendOtpResponseModelToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }

        }

        /// <summary>
        /// Needs the stored session id, so it only succeeds for a signed-in user.
        /// </summary>
        public async Task<Result<PasswordRequirements>> GetPasswordResetRules()
        {
            if (IsDeviceOnline())
            {
                try
                {

                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.Offline, userMessage: serverOffline.Message);

                    // True matches the device state here, since this branch runs only when the
                    // device is online. An OAuthException from the lookup becomes an OAuth
                    // failure.
                    var currentUser = await GetCurrentLoggedInUser(true);
                    var response = await _authServiceClient.GetPasswordRules(currentUser.SessionUid);

                    var result = AuthMapper.ResetPasswordResponseModelToSuccess(response);

                    return result;
                }
                catch (OAuthException ex)
                {
                    return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// The OTP is sent as OldPassword. After the server accepts the change, the cached user's
        /// ForcePasswordReset flag is cleared and the record is written back.
        /// </summary>
        public async Task<ResultBase> UpdatePassword(string otpPassword, string newPassword)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.Offline, userMessage: serverOffline.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);
                    await _authServiceClient.UpdatePassword(currentUser.SessionUid, new UpdatePassword
                    {
                        OldPassword = otpPassword,
                        NewPassword = newPassword
                    });

                    // This runs only after the service call returns. If the call throws, the
                    // cached user keeps its flag and the error is mapped below.
                    currentUser.ForcePasswordReset = false;
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser, CacheStoreExpiryTimeType.Default, currentUser);

                    return new ResultBase(true, false, "Password successfully reset", FailureType.Default, null);
                }
                catch (OAuthException ex)
                {
                    return BaseMapper.GenericResultToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return AuthMapper.ResetPasswordResponseModelToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }

        }

        /// <summary>
        /// Renews the session for the cached user and writes the new session id and times back to
        /// the cache. It then re-points remote config and logging at the user and maps the same
        /// response to an AppVersion result.
        /// </summary>
        public async Task<Result<AppVersion>> RefreshSession()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return AuthMapper.RefreshTokenAndAppVersionToFailure(FailureType.Offline, userMessage: serverOffline.Message);

                    var loginResult = await GetLoggedInUser();

                    // No signed-in user gives a failure with an empty message and
                    // FailureType.Default, so callers can treat it quietly rather than as an error.
                    if (loginResult.HasFailed)
                        return new Result<AppVersion>(false, false, default, string.Empty, FailureType.Default, null);

                    // Guid.Empty is sent only if the user record is null even though the lookup
                    // succeeded.
                    var response = await _authServiceClient.RefreshSession(loginResult.CurrentLoggedInUser?.SessionUid ?? Guid.Empty);
                    // A null response throws here, and the general Exception clause below turns it
                    // into a FailureType.Exception failure.
                    if (response == null)
                    {
                        throw new ArgumentNullException();
                    }

                    // Only the session fields are refreshed. The rest of the cached user, such as
                    // the company and the ForcePasswordReset flag, is carried over unchanged.
                    loginResult.CurrentLoggedInUser.SessionCreated = response.User.TimeCreate;
                    loginResult.CurrentLoggedInUser.SessionExpiry = response.User.TimeExpire;
                    loginResult.CurrentLoggedInUser.SessionUid = response.User.SessionGuid;

                    await RemoteConfigManager.Current.Initialise(loginResult.CurrentLoggedInUser);
                    LoggingManager.Current.SetUser(loginResult.CurrentLoggedInUser);

                    // The record is re-cached after remote config and logging are updated, the
                    // same order Login uses.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser, CacheStoreExpiryTimeType.Default, loginResult.CurrentLoggedInUser);

                    var result = AuthMapper.RefreshTokenAndAppVersionToSuccess(response);

                    return result;
                }
                catch (OAuthException ex)
                {
                    return AuthMapper.RefreshTokenAndAppVersionToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.RefreshTokenAndAppVersionToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.RefreshTokenAndAppVersionToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.RefreshTokenAndAppVersionToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.RefreshTokenAndAppVersionToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.RefreshTokenAndAppVersionToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return AuthMapper.RefreshTokenAndAppVersionToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Requires a signed-in user even though the version request itself sends no session id.
        /// With no user, it returns the same quiet empty-message failure as RefreshSession.
        /// </summary>
        public async Task<Result<AppVersion>> GetAppVersion()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return AuthMapper.MobileAppVersionToFailure(FailureType.Offline, userMessage: serverOffline.Message);

                    var loginResult = await GetLoggedInUser();

                    if (loginResult.HasFailed)
                        return new Result<AppVersion>(false, false, default, string.Empty, FailureType.Default, null);

                    var response = await _authServiceClient.GetMobileAppVersions();

                    var result = AuthMapper.MobileAppVersionToSuccess(response);

                    return result;
                }
                catch (OAuthException ex)
                {
                    return AuthMapper.MobileAppVersionToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.MobileAppVersionToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.MobileAppVersionToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.MobileAppVersionToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.MobileAppVersionToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.MobileAppVersionToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return AuthMapper.MobileAppVersionToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Does not need a signed-in user, so it can run before Login. The two flags are passed to
        /// the service as given.
        /// </summary>
        public async Task<Result<SsoSettings>> GetSsoSettings(string emailAddress)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return AuthMapper.SsoSettingsToFailure(FailureType.Offline, userMessage: serverOffline.Message);

                    // The email is passed unchanged, and a null or empty value goes straight to
                    // the service.
                    var response = await _authServiceClient.GetSsoSettings(emailAddress, false, true);

                    var result = AuthMapper.SsoSettingsToSuccess(response);

                    return result;
                }
                catch (OAuthException ex)
                {
                    return AuthMapper.SsoSettingsToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SsoSettingsToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SsoSettingsToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SsoSettingsToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SsoSettingsToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return AuthMapper.SsoSettingsToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                return AuthMapper.SsoSettingsToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Local only: there is no device or server check, and no try block, so exceptions reach
        /// the caller. It overwrites the session id and the company id, guid and name on the cached
        /// user and writes the record back.
        /// </summary>
        public async Task<ResultBase> SetSessionValues(Guid sessionGuid, int companyId, Guid companyGuid, string companyName)
        {
            var loginResult = await GetLoggedInUser();

            // The failure value is a Result<AppVersion> returned as ResultBase, with an empty
            // message and FailureType.Default.
            if (loginResult.HasFailed)
                return new Result<AppVersion>(false, false, default, string.Empty, FailureType.Default, null);

            // The Company object on the cached user is updated in place, so it must already exist
            // on the record.
            loginResult.CurrentLoggedInUser.SessionUid = sessionGuid;
            loginResult.CurrentLoggedInUser.Company.Id = companyId;
            loginResult.CurrentLoggedInUser.Company.Uid = companyGuid;
            loginResult.CurrentLoggedInUser.Company.Name = companyName;

            await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser, CacheStoreExpiryTimeType.Default, loginResult.CurrentLoggedInUser);

            // Success carries an empty message.
            ResultBase result = BaseMapper.GenericResultToSuccess("");
            return result;
        }
    }
}
