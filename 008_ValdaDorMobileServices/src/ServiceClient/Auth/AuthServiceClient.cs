/*
 * Wraps the account calls the mobile app makes. A form-encoded token login goes to the old mobile
 * service. Login, registration, logout, session checks and refresh, password rules and updates,
 * forgot-password, app versions and SSO settings go to the ValdaDor domain. Every method creates
 * and disposes its own RestServiceClient for a single request, then deserializes the reply text
 * with Newtonsoft.Json when it returns a value. Session-bound calls send the session uid in a
 * Travel-UID header, while IsSessionValid puts it in the route. Failures go through
 * CreateRequiredException, and the old login also attaches a request summary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Login;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Login;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Auth;
using ValdaDor.Mobile.Services.Models.Login;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Services.ServiceClient.Auth
{
    public class AuthServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IAuthServiceClient
    {
        public AuthServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {

        }

        /// <summary>
        /// Posts the login as form fields to Login/token on OldMobileServiceDomain, the only call
        /// in this class not aimed at the ValdaDor domain.
        /// </summary>
        public async Task<UserLoginResponseModel> OldMobileServiceLogin(UserLoginRequestModel userModel)
        {
            try
            {
                var clientOptions = new ClientServiceOptions { BaseUrl = ServiceConfiguration.OldMobileServiceDomain };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    // Some keys differ from the property names: IsSarbLogin goes out as
                    // IsIxrotorLogin and SarbLogoutUrl as IxrotorLogoutUrl. The booleans are sent
                    // as "True" or "False" from bool.ToString. A null userModel throws here and
                    // lands in the catch below.
                    var loginDetails = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("grant_type",userModel.GrantType),
                        new KeyValuePair<string, string>("username",userModel.Username),
                        new KeyValuePair<string, string>("password",userModel.Password),
                        new KeyValuePair<string, string>("Platform",userModel.Platform),
                        new KeyValuePair<string, string>("IsOtpLogin",userModel.IsOtpLogin.ToString()),
                        new KeyValuePair<string, string>("IsIxrotorLogin", userModel.IsSarbLogin.ToString()),
                        new KeyValuePair<string, string>("IxrotorLogoutUrl",userModel.SarbLogoutUrl),
                    };
                    var rawResult = await restClient.SendRequestAsync(
                        $"Login/token",
                        RestServiceClient.RequestMethod.Post,
                        new RestServiceClient.FormPayload(loginDetails));

                    var response = JsonConvert.DeserializeObject<UserLoginResponseModel>(rawResult);
                    return response;
                }
            }
            catch (System.Exception e)
            {
                // The summary copies the form fields except Password, so the credential stays out
                // of the text handed to CreateRequiredException. A null request gives a null
                // summary, which Json.NET serializes as "null".
                var loginSummary = userModel == null ? null : new
                {
                    userModel.GrantType,
                    userModel.Username,
                    userModel.Platform,
                    userModel.IsOtpLogin,
                    userModel.IsSarbLogin,
                    userModel.SarbLogoutUrl
                };
                throw CreateRequiredException(e, JsonConvert.SerializeObject(loginSummary));
            }
        }

        /// <summary>
        /// Ends the session with a PUT that carries the uid in Travel-UID. The response body is
        /// ignored, so only an exception signals failure.
        /// </summary>
        public async Task Logout(System.Guid sessionUid)
        {
            try
            {
                var clientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new[] { new Header("Travel-UID", sessionUid.ToString()) } }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var RestClient = new RestServiceClient(clientOptions))
                {

                    await RestClient.SendRequestAsync(CentralServiceConstants.Logout(), RestServiceClient.RequestMethod.Put);

                }

            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Serializes the whole request into a UTF-8 application/json body, posts it, and reads the
        /// reply as a LoginOutcome. No session header is sent.
        /// </summary>
        public async Task<LoginOutcome> Login(Models.Auth.Login request)
        {
            try
            {
                var clientOptions = new ClientServiceOptions { BaseUrl = ServiceConfiguration.ValdaDorDomain };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request),
                        "application/json", System.Text.Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.Login(),
                       RestServiceClient.RequestMethod.Post,
                       payload

                    );

                    var response = JsonConvert.DeserializeObject<LoginOutcome>(rawResult);
                    return response;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Unlike the other session calls, this one passes the uid to the route builder and sets no
        /// Travel-UID header.
        /// </summary>
        public async Task<bool> IsSessionValid(System.Guid sessionUid)
        {
            try
            {
                var clientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain
                 
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    
                    var rawResult = await restClient.SendRequestAsync(
                         CentralServiceConstants.IsSessionValid(sessionUid),
                        RestServiceClient.RequestMethod.Get
                     );

                    bool isValid;
                    // TryParse accepts "true" or "false" in any letter case with surrounding
                    // whitespace. Any other body leaves isValid false, so an unreadable reply
                    // counts as an invalid session rather than an error. For example, " True "
                    // gives true, while "1", "yes" or an empty body give false.
                    bool.TryParse(rawResult, out isValid);
                    return isValid;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// There is no session header here: the email address goes only into the route of a GET,
        /// and the reply is read as a ForgotPassword.
        /// </summary>
        public async Task<ForgotPassword> ForgotPassword(string emailAddress)
        {
            try
            {
                var clientOptions = new ClientServiceOptions { BaseUrl = ServiceConfiguration.ValdaDorDomain };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                   

                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.ForgotPassword(emailAddress),
                        RestServiceClient.RequestMethod.Get);

                    var response = JsonConvert.DeserializeObject<ForgotPassword>(rawResult);               
                    return response;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Registration is sent as a PATCH with the serialized model as JSON, and the server's
        /// reply is read back into the same Register type.
        /// </summary>
        public async Task<Models.Auth.Register> Register(Models.Auth.Register request)
        {
            try
            {
                var clientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain 
                  
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", System.Text.Encoding.UTF8);

                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.Register(),
                        RestServiceClient.RequestMethod.Patch,
                        payload);

                    var response = JsonConvert.DeserializeObject<Models.Auth.Register>(rawResult);                    
                    return response;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// The rules are requested under the session header, so a valid session uid is needed even
        /// though the call only reads.
        /// </summary>
        public async Task<PasswordRequirements> GetPasswordRules(System.Guid sessionUid)
        {
            try
            {
                var clientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new[] { new Header("Travel-UID", sessionUid.ToString()) } }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.PasswordRules(),
                        RestServiceClient.RequestMethod.Get);

                    var response = JsonConvert.DeserializeObject<PasswordRequirements>(rawResult);                 
                    return response;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// The new password travels as a JSON PATCH body under the caller's session. Nothing is
        /// read from the reply, so success is only the absence of an exception.
        /// </summary>
        public async Task UpdatePassword(System.Guid sessionUid, Models.Auth.UpdatePassword request)
        {
            try
            {
                var clientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new[] { new Header("Travel-UID", sessionUid.ToString()) } }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", System.Text.Encoding.UTF8);

                    await restClient.SendRequestAsync(
                        CentralServiceConstants.UpdatePassword(),
                        RestServiceClient.RequestMethod.Patch,
                        payload);
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// A plain GET under the Travel-UID header, with the reply deserialized into a
        /// RefreshToken.
        /// </summary>
        public async Task<RefreshToken> RefreshSession(System.Guid sessionUid)
        {
            try
            {
                var clientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new[] { new Header("Travel-UID", sessionUid.ToString()) } }
                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.RefreshSession(),
                        RestServiceClient.RequestMethod.Get);

                    var data = JsonConvert.DeserializeObject<RefreshToken>(rawResult);                 
                    return data;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Needs no session or arguments. The versions come from a GET and are deserialized into
        /// MobileAppVersion.
        /// </summary>
        public async Task<MobileAppVersion> GetMobileAppVersions()
        {
            try
            {
                var clientOptions = new ClientServiceOptions { BaseUrl = ServiceConfiguration.ValdaDorDomain };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.GetMobileAppVersions(),
                        RestServiceClient.RequestMethod.Get);

                    var data = JsonConvert.DeserializeObject<MobileAppVersion>(rawResult);
                    return data;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// The email and both flags are used only to build the route, and the call carries no
        /// session header.
        /// </summary>
        public async Task<SsoSettings> GetSsoSettings(string emailAddress, bool isLeisure, bool isMobile)
        {
            try
            {
                var clientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,

                };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.SsoSettings(emailAddress, isLeisure, isMobile),
                        RestServiceClient.RequestMethod.Get);

                    var data = JsonConvert.DeserializeObject<SsoSettings>(rawResult);
                    return data;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
