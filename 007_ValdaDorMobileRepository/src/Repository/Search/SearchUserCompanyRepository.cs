/*
 * Runs user searches against a remote service client and always hands callers a Result instead of
 * throwing. Both public methods follow the same path: check device connectivity, check the server
 * configuration, read the logged-in user's session id, convert the platform user type to the
 * service enum by name, call the service, then turn the response into a success Result through
 * SearchUserCompanyMapper. Any exception raised along the way becomes a failure Result carrying a
 * FailureType and a message. The only state the class holds is the injected service client; the
 * cache manager is passed to the base class.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;
using UserTypes = ValdaDor.Mobile.Services.Models.Enums.UserTypes;

namespace ValdaDor.Mobile.Repository.Repository.Search
{
    public class SearchUserCompanyRepository : RepositoryBase, ISearchUserCompanyRepository
    {
        /// <summary>
        /// Set once in the constructor and used by both search methods; the class keeps no other
        /// state of its own.
        /// </summary>
        private readonly ISearchUserCompanyServiceClient _searchUserCompanyServiceClient;

        public SearchUserCompanyRepository(ICacheManager cacheManager, ISearchUserCompanyServiceClient searchUserCompanyServiceClient) : base(cacheManager) =>
            _searchUserCompanyServiceClient = searchUserCompanyServiceClient;

        /// <summary>
        /// Searches users of the given type for searchValue and reports the outcome as Result data,
        /// so the caller only needs to inspect the Result and never has to catch exceptions.
        /// </summary>
        public async Task<Result<List<UserSearch>>> SearchUserByType(ValdaDor.Mobile.Platform.Models.Enums.UserTypes type, string searchValue)
        {
            // If the device is offline the method fails at once with FailureType.Offline and no
            // exception object, before any server or session work is done.
            if (IsDeviceOnline())
            {
                try
                {
                    // The server configuration is checked before the session is read, so a server
                    // marked offline returns a failure with the configuration's own message and no
                    // service call is made.
                    var serverConfig = FetchServerConfig();
                    if (!serverConfig.IsOnline)
                        return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);

                    // The session uid from this user is the credential passed to the service call
                    // below.
                    CurrentLoggedInUser currentLoggedInUser = await GetCurrentLoggedInUser(true);

                    // The two UserTypes enums are matched by member name, not by numeric value. A
                    // member with the same name in both enums maps across even when the two
                    // numbers differ; if no member name matches, Enum.TryParse fails and the value
                    // sent is (UserTypes)0.
                    var serviceResponse = await _searchUserCompanyServiceClient.SearchUserByUsersTypes(currentLoggedInUser.SessionUid, (UserTypes)(Enum.TryParse(type.ToString(), out UserTypes userType) ? (int)userType : 0), searchValue);
                    // This method builds its success Result with GetUserByTypeListToSuccess, while
                    // SearchCompanyUsersByUserType uses UserSearchByTypeListToSuccess.
                    return SearchUserCompanyMapper.GetUserByTypeListToSuccess(serviceResponse);
                }
                catch (OAuthException oauthException)
                {
                    // OAuth failures are the only branch here that skips
                    // LogServiceClientException; they map straight to OAuthAuthorizationException
                    // with a localized message.
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.OAuthAuthorizationException, oauthException, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientException)
                {
                    // The first catch whose type matches the exception is the one that runs, so
                    // reordering these clauses would change which FailureType and message a given
                    // exception produces.
                    LogServiceClientException(clientException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(
                        FailureType.ClientException, clientException,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverException)
                {
                    LogServiceClientException(serverException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServerException, serverException,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientException)
                {
                    LogServiceClientException(serviceClientException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServiceClientException, serviceClientException,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineException)
                {
                    // Unlike the other branches, this one passes on the exception's own Message
                    // rather than a localized text, and it reports the failure as
                    // FailureType.ServiceClientException.
                    LogServiceClientException(serverOfflineException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServiceClientException, serverOfflineException,
                        serverOfflineException.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutException)
                {
                    // Timeouts get their own FailureType so callers can tell a slow service apart
                    // from a rejected request.
                    LogServiceClientException(serviceTimeoutException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServiceTimeoutException,
                        serviceTimeoutException, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (System.Exception genericException)
                {
                    // This is the catch-all for anything not matched above, so every exception
                    // thrown inside the try comes back as a FailureType.Exception Result.
                    LogServiceClientException(genericException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(
                        FailureType.Exception,
                        genericException,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                //internet check failure
                return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.Offline, null, LocalizationHelper
                    .Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Same connectivity check, server check, session lookup and error mapping as
        /// SearchUserByType, but it calls the company-users endpoint of the service client.
        /// </summary>
        public async Task<Result<List<UserSearch>>> SearchCompanyUsersByUserType(ValdaDor.Mobile.Platform.Models.Enums.UserTypes type, string searchValue)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    // As in SearchUserByType, a server configuration reporting offline stops the
                    // method here with a failure, and no session or network call is made.
                    var serverConfig = FetchServerConfig();
                    if (!serverConfig.IsOnline)
                        return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);

                    CurrentLoggedInUser currentLoggedInUser = await GetCurrentLoggedInUser(true);

                    // The type is converted by member name in the same way as in SearchUserByType,
                    // and falls back to (UserTypes)0 when no name matches.
                    var serviceResponse = await _searchUserCompanyServiceClient.SearchCompanyUsersByUserType(currentLoggedInUser.SessionUid, (UserTypes)(Enum.TryParse(type.ToString(), out UserTypes userType) ? (int)userType : 0), searchValue);
                    return SearchUserCompanyMapper.UserSearchByTypeListToSuccess(serviceResponse);
                }
                catch (OAuthException oauthException)
                {
                    // OAuth failures are returned without being logged, matching the other search
                    // method.
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.OAuthAuthorizationException, oauthException, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException clientException)
                {
                    LogServiceClientException(clientException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(
                        FailureType.ClientException, clientException,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException serverException)
                {
                    LogServiceClientException(serverException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServerException, serverException,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException serviceClientException)
                {
                    LogServiceClientException(serviceClientException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServiceClientException, serviceClientException,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException serverOfflineException)
                {
                    LogServiceClientException(serverOfflineException);
                    // The server-offline case keeps the exception's own message and is reported
                    // under FailureType.ServiceClientException, just as in SearchUserByType.
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServiceClientException, serverOfflineException,
                        serverOfflineException.Message);
                }
                catch (ServiceTimeoutException serviceTimeoutException)
                {
                    LogServiceClientException(serviceTimeoutException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.ServiceTimeoutException,
                        serviceTimeoutException, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (System.Exception genericException)
                {
                    // Any exception left unmatched is logged and wrapped as FailureType.Exception,
                    // so this method never lets an exception escape from the try block.
                    LogServiceClientException(genericException);
                    return SearchUserCompanyMapper.UserSearchByTypeListToFailure(
                        FailureType.Exception,
                        genericException,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                //internet check failure
                return SearchUserCompanyMapper.UserSearchByTypeListToFailure(FailureType.Offline, null, LocalizationHelper
                    .Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }
    }
}
