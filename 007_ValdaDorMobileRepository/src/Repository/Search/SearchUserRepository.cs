/*
 * Wraps a remote user-search client so that callers get Result objects instead of exceptions. Each
 * of the three searches runs the same sequence. It checks device connectivity, then the server
 * configuration, then gets the logged-in user's session id. It then calls the client and maps the
 * reply through SearchUserMapper. Every failure along the way, thrown or detected, becomes a typed
 * failure Result with a localized or server-supplied message. The only state is the injected
 * client plus whatever RepositoryBase holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;

namespace ValdaDor.Mobile.Repository.Repository.Search
{
    /// <summary>
    /// The three public methods repeat the same guard-and-catch layout with no shared helper, so a
    /// new failure type or message must be added to each of them separately.
    /// </summary>
    public class SearchUserRepository : RepositoryBase, ISearchUserRepository
    {
        /// <summary>
        /// Performs the remote searches; every call here passes the current user's session id as
        /// its first argument.
        /// </summary>
        private readonly ISearchUserServiceClient _searchUserServiceClient;

        /// <summary>
        /// The cache manager goes to RepositoryBase, which supplies the unqualified helpers used
        /// below: IsDeviceOnline, FetchServerConfig, GetCurrentLoggedInUser and
        /// LogServiceClientException.
        /// </summary>
        public SearchUserRepository(ICacheManager cacheManager, ISearchUserServiceClient searchUserServiceClient)
            : base(cacheManager)
        {
            _searchUserServiceClient = searchUserServiceClient;
        }

        /// <summary>
        /// Looks up one user by numeric id and wraps the reply as a single UserBasicDetail result.
        /// </summary>
        public async Task<Result<UserBasicDetail>> SearchUserById(int userId)
        {
            // When the device reports no connectivity, the whole try block is skipped and control
            // falls to the Offline failure at the end of the method, with no network call.
            if (IsDeviceOnline())
            {
                try
                {
                    // The server configuration is checked before any session lookup or service
                    // call, so a server marked offline ends the request with the message carried
                    // in that configuration.
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        if (!serverOffline.IsOnline)
                            return SearchUserMapper.UserNameToFailure(FailureType.ServerOfflineException, userMessage: serverOffline.Message);

                    // The session id from this user is required by the client call that follows;
                    // an OAuthException thrown here or by the call is turned into a
                    // session-expired failure below.
                    var currentUser = await GetCurrentLoggedInUser(true);

                    var serviceResponse = await _searchUserServiceClient.SearchUserById(currentUser.SessionUid, userId);

                    // A null reply with no exception is reported as a ServiceClientException
                    // failure, but without a user message, unlike the thrown case further down.
                    if (serviceResponse is null)
                    {
                        return SearchUserMapper.UserNameToFailure(FailureType.ServiceClientException);
                    }

                    // The mapper receives the requested id together with the service reply.
                    var successResponse = SearchUserMapper.UserNameToSuccess(userId, serviceResponse);

                    return successResponse;
                }
                catch (OAuthException ex)
                {
                    // OAuth failures return straight away without being logged, unlike every other
                    // catch in this method.
                    return SearchUserMapper.UserNameToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException ex)
                {
                    // Logged before mapping, because the caller only ever sees the Result and not
                    // the exception.
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserNameToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    // Server-side errors get their own failure type and localized message,
                    // distinct from client errors above.
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserNameToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserNameToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // The user message here comes from the exception text itself rather than a
                    // localization key.
                    return SearchUserMapper.UserNameToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    // Timeouts are kept as a separate failure type so callers can tell them apart
                    // from other service errors.
                    return SearchUserMapper.UserNameToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // C# requires narrower catches to precede this one, so any exception not
                    // matched above ends here as a generic FailureType.Exception with the
                    // unexpected-error message.
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserNameToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Reached only when the device is offline, since every path inside the try block
            // returns.
            return SearchUserMapper.UserNameToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Searches by a filled-in UserSearchView and returns the matching users as a list result.
        /// </summary>
        public async Task<Result<List<UserSearchView>>> SearchUsersExactOr(UserSearchView searchValue)
        {
            // Same connectivity short-circuit as SearchUserById; the offline case falls to the
            // final return.
            if (IsDeviceOnline())
            {
                try
                {
                    // Server-offline check again precedes the session lookup, returning a
                    // list-typed failure with the configuration's message.
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        if (!serverOffline.IsOnline)
                            return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServerOfflineException, userMessage: serverOffline.Message);

                    // The session id from this user is passed to the client below.
                    var currentUser = await GetCurrentLoggedInUser(true);

                    // Copies twelve properties one by one from the platform UserSearchView into
                    // the service model of the same name; a property added to either type is not
                    // sent unless it is also added here.
                    var serviceResponse = await _searchUserServiceClient.SearchUsersExactOr(currentUser.SessionUid, new Services.Models.User.UserSearchView()
                    {
                        MobileNo = searchValue.MobileNo,
                        SearchValue = searchValue.SearchValue,
                        Status = searchValue.Status,
                        Surname = searchValue.Surname,
                        DateOfBirth = searchValue.DateOfBirth,
                        Email = searchValue.Email,
                        EmployeeNo = searchValue.EmployeeNo,
                        FirstName = searchValue.FirstName,
                        IdNumber = searchValue.IdNumber,
                        Id = searchValue.Id,
                        IsActive = searchValue.IsActive,
                        SaCitizen = searchValue.SaCitizen
                    });

                    // The reply is passed to the mapper as it is and returned as the success
                    // result.
                    var successResponse = SearchUserMapper.UserSearchViewListToSuccess(serviceResponse);

                    return successResponse;
                }
                catch (OAuthException ex)
                {
                    // Uses the same exception-to-failure table as SearchUserById, but produces
                    // list-typed failures through UserSearchViewListToFailure.
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    // Client errors are logged and reported with the localized client-error
                    // message.
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // As in SearchUserById, the message is taken from the exception text rather
                    // than localized.
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    // Catch-all for anything not matched above, logged and reported as an
                    // unexpected error.
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline-device result for the list search, reached only when IsDeviceOnline is
            // false.
            return SearchUserMapper.UserSearchViewListToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Free-text search across all users; the string goes to the service client unchanged, with
        /// no trimming or empty check here.
        /// </summary>
        public async Task<Result<List<UserSearchView>>> SearchAllUsers(string searchValue)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    // Same server-configuration gate as the other two searches.
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        if (!serverOffline.IsOnline)
                            return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServerOfflineException, userMessage: serverOffline.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);

                    // The session id and the raw search text are the only inputs sent to the
                    // service.
                    var serviceResponse = await _searchUserServiceClient.SearchAllUsers(currentUser.SessionUid, searchValue);

                    // The reply is mapped into a list result exactly as in SearchUsersExactOr.
                    var successResponse = SearchUserMapper.UserSearchViewListToSuccess(serviceResponse);

                    return successResponse;
                }
                catch (OAuthException ex)
                {
                    // The session-expired message is returned without logging.
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // The exception's own text is again used as the user message.
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    // Any remaining exception ends here as a generic list failure after logging.
                    return SearchUserMapper.UserSearchViewListToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline-device result for the free-text search.
            return SearchUserMapper.UserSearchViewListToFailure(FailureType.Offline, userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
