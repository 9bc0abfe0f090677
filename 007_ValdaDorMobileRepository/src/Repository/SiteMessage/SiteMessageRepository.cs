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
    /// Every call checks device connectivity and server status before contacting the service, and
    /// turns each service-client exception into a localized failure result.
    /// </summary>
    public class SiteMessageRepository : RepositoryBase, Abstractions.Repository.ISiteMessageRepository
    {
        private readonly ISiteMessageServiceClient _siteMessageServiceClient;

        public SiteMessageRepository(Abstractions.Cache.ICacheManager cacheManager, ISiteMessageServiceClient siteMessageServiceClient) : base(cacheManager)
        {
            _siteMessageServiceClient = siteMessageServiceClient;
        }

        /// <summary>
        /// Returns a failure with FailureType.NoNetwork when the device is offline and
        /// ServerOffline when the server config reports it offline; no request is sent in either
        /// case.
        /// </summary>
        public async Task<Result<List<Platform.Models.DataModels.SiteMessages.SiteMessage>>> GetSiteMessageList()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();
                    if (!serverStatus.IsOnline)
                    {
                        if (!serverStatus.IsOnline)
                            return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOffline, null, serverStatus.Message);
                    }

                    // The session uid of the signed-in user identifies whose messages are fetched.
                    var currentUser = await GetCurrentLoggedInUser(true);
                    List<Services.Models.Messages.SiteMessage> serviceResponse = await _siteMessageServiceClient.GetSiteMessageList(currentUser.SessionUid);

                    var result = SiteMessageMapper.GetSiteMessageResponseModelListToSuccess(serviceResponse);

                    return result;
                }
                catch (OAuthException oEx)//Specific exceptions first!
                {
                    // Login rejections are not passed to LogServiceClientException, unlike the
                    // other service errors.
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.LoginRejected, oEx, LocalizationHelper.Localize(LocalizationKey.Login_IssueWithLogin));
                }
                catch (ClientException cEx)
                {
                    LogServiceClientException(cEx);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.TravelPartnerServer, cEx, LocalizationHelper.Localize(LocalizationKey.MobileIssue_RequestError));
                }
                catch (ServerException sEx)
                {
                    LogServiceClientException(sEx);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.TravelPartnerServerResponse, sEx, LocalizationHelper.Localize(LocalizationKey.TravelPartner_ServerIssue));
                }
                catch (ServiceClientException sEx)
                {
                    LogServiceClientException(sEx);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.TravelPartnerServerUnknown, sEx, LocalizationHelper.Localize(LocalizationKey.MobileIssue_UnknownRequestError));
                }
                catch (ServerOfflineException soEx)
                {
                    LogServiceClientException(soEx);
                    // The exception's own message is shown here in place of a localized text.
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.TravelPartnerServerUnknown, soEx, soEx.Message);
                }
                catch (ServiceTimeoutException toEx)
                {
                    LogServiceClientException(toEx);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.TravelPartnerServerResponseTimeOut, toEx, LocalizationHelper.Localize(LocalizationKey.Global_ServerTimeOut));
                }
                catch (Exception ex)//Exception needs to be last!
                {
                    LogServiceClientException(ex);
                    return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.Unknown, ex, LocalizationHelper.Localize(LocalizationKey.MobileIssue_UnknownError));
                }
            }

            return SiteMessageMapper.GetSiteMessageResponseModelListToFailure(FailureType.NoNetwork, null, LocalizationHelper.Localize(LocalizationKey.MobileIssue_NetworkEssential));
        }

        /// <summary>
        /// Sets the read state of one site message for the signed-in user; markAsRead false marks
        /// it unread.
        /// </summary>
        public async Task<ResultBase> MarkMessageAsRead(int messageId, bool markAsRead)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();
                    if (!serverStatus.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.ServerOffline, null, serverStatus.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);
                    await _siteMessageServiceClient.MarkSiteMessageAsRead(currentUser.SessionUid, messageId, markAsRead);
                    // A success result carries an empty message because there is nothing to show.
                    return new ResultBase(true, false, string.Empty);
                }
                catch (OAuthException oEx)//Specific exceptions first!
                {
                    return BaseMapper.GenericResultToFailure(FailureType.LoginRejected, oEx, LocalizationHelper.Localize(LocalizationKey.Login_IssueWithLogin));
                }
                catch (ClientException cEx)
                {
                    LogServiceClientException(cEx);
                    return BaseMapper.GenericResultToFailure(FailureType.TravelPartnerServer, cEx, LocalizationHelper.Localize(LocalizationKey.MobileIssue_RequestError));
                }
                catch (ServerException sEx)
                {
                    LogServiceClientException(sEx);
                    return BaseMapper.GenericResultToFailure(FailureType.TravelPartnerServerResponse, sEx, LocalizationHelper.Localize(LocalizationKey.TravelPartner_ServerIssue));
                }
                catch (ServiceClientException sEx)
                {
                    LogServiceClientException(sEx);
                    return BaseMapper.GenericResultToFailure(FailureType.TravelPartnerServerUnknown, sEx, LocalizationHelper.Localize(LocalizationKey.MobileIssue_UnknownRequestError));
                }
                catch (ServiceTimeoutException toEx)
                {
                    LogServiceClientException(toEx);
                    return BaseMapper.GenericResultToFailure(FailureType.TravelPartnerServerResponseTimeOut, toEx, LocalizationHelper.Localize(LocalizationKey.Global_ServerTimeOut));
                }
                catch (Exception ex)//Exception needs to be last!
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericResultToFailure(FailureType.Unknown, ex, LocalizationHelper.Localize(LocalizationKey.MobileIssue_UnknownError));
                }
            }

            // Reached only when the device is offline; no server status check or request is made.
            return BaseMapper.GenericResultToFailure(FailureType.NoNetwork, null, LocalizationHelper.Localize(LocalizationKey.MobileIssue_NetworkEssential));
        }
    }
}
