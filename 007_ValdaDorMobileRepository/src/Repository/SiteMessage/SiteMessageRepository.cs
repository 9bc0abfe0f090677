/*
 * Fetches the current user's site messages and sets a message's read state through the site
 * message service client, turning every outcome into a result object instead of letting service
 * errors escape. Both methods use the same guard order: device connectivity first, then the server
 * config status, then the logged-in user, whose SessionUid is passed to the service call.
 * Exceptions raised inside the try block are mapped to a FailureType with a localized message, and
 * every handler except the OAuth one logs the exception through the base class first. When the
 * device is offline, no try block runs and the method returns a failure straight away.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.SiteMessages;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Services.Models.Messages;
using ValdaDor.Shared.ServiceClient.Exceptions;

namespace ValdaDor.Mobile.Repository.Repository.SiteMessage
{
    /// <summary>
    /// RepositoryBase receives the cache manager and supplies the IsDeviceOnline,
    /// FetchServerConfig, GetCurrentLoggedInUser and LogServiceClientException helpers that both
    /// methods rely on.
    /// </summary>
    public class SiteMessageRepository : RepositoryBase, Abstractions.Repository.ISiteMessageRepository
    {
        /// <summary>
        /// This is the only remote dependency, and each call on it is scoped by the current user's
        /// SessionUid.
        /// </summary>
        private readonly ISiteMessageServiceClient _siteMessageServiceClient;

        public SiteMessageRepository(Abstractions.Cache.ICacheManager cacheManager, ISiteMessageServiceClient siteMessageServiceClient) : base(cacheManager)
        {
            _siteMessageServiceClient = siteMessageServiceClient;
        }

        /// <summary>
        /// Returns a failure with FailureType.Offline when the device is offline and
        /// ServerOffline when the server config reports it offline; no request is sent in either
        /// case.
        /// </summary>
        public async Task<Result<List<Platform.Models.DataModels.SiteMessages.SiteMessage>>> GetSiteMessageList()
        {
            // If this check fails, the method skips the whole block and reaches the Offline
            // failure at the end.
            if (IsDeviceOnline())
            {
                try
                {
                    // The server check runs before the user lookup and the service call, and on
                    // failure it returns the server's own status message rather than a localized
                    // text.
                    var serverStatus = FetchServerConfig();
                    if (!serverStatus.IsOnline)
                    {
                        if (!serverStatus.IsOnline)
                            return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverStatus.Message);
                    }

                    // The user lookup sits inside the try block, so any exception it throws goes
                    // through the same catch mapping as errors from the service call.
                    var currentUser = await GetCurrentLoggedInUser(true);
                    List<Services.Models.Messages.SiteMessage> serviceResponse = await _siteMessageServiceClient.GetSiteMessageList(currentUser.SessionUid);

                    // The service models are converted to the platform model by the mapper, and
                    // the list is not cached here, so every call goes to the service.
                    var result = SiteMessageMapper.GetSiteMessageResponseModelListToSuccess(serviceResponse);

                    return result;
                }
                catch (OAuthException oEx)//Specific exceptions first!
                {
                    // OAuth failures are returned without being logged, which is unlike every
                    // other handler in this method.
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.OAuthAuthorizationException, oEx, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException cEx)
                {
                    LogServiceClientException(cEx);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.ClientException, cEx, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException sEx)
                {
                    LogServiceClientException(sEx);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.ServerException, sEx, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException sEx)
                {
                    LogServiceClientException(sEx);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.ServiceClientException, sEx, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException soEx)
                {
                    LogServiceClientException(soEx);
                    // This handler passes the exception's own Message to the result instead of a
                    // localized string.
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.ServiceClientException, soEx, soEx.Message);
                }
                catch (ServiceTimeoutException toEx)
                {
                    LogServiceClientException(toEx);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.ServiceTimeoutException, toEx, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)//Exception needs to be last!
                {
                    LogServiceClientException(ex);
                    // The catch-all means that any exception raised in the try block ends as a
                    // FailureType.Exception result.
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Only a false IsDeviceOnline reaches this line, because every path inside the if
            // block returns.
            return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// The messageId and markAsRead values go to the service unchanged; the repository does not
        /// validate them.
        /// </summary>
        public async Task<ResultBase> MarkMessageAsRead(int messageId, bool markAsRead)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();
                    if (!serverStatus.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);
                    await _siteMessageServiceClient.MarkSiteMessageAsRead(currentUser.SessionUid, messageId, markAsRead);
                    // On success the result carries an empty message, and nothing from the service
                    // call is returned to the caller.
                    return new ResultBase(true, false, string.Empty);
                }
                catch (OAuthException oEx)//Specific exceptions first!
                {
                    return BaseMapper.GenericResultToFailure(FailureType.OAuthAuthorizationException, oEx, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException cEx)
                {
                    LogServiceClientException(cEx);
                    return BaseMapper.GenericResultToFailure(FailureType.ClientException, cEx, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException sEx)
                {
                    LogServiceClientException(sEx);
                    return BaseMapper.GenericResultToFailure(FailureType.ServerException, sEx, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException sEx)
                {
                    LogServiceClientException(sEx);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, sEx, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServiceTimeoutException toEx)
                {
                    LogServiceClientException(toEx);
                    return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeoutException, toEx, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)//Exception needs to be last!
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // This line is reached only when the device is offline, and no server or user lookup
            // happens before it.
            return BaseMapper.GenericResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
