namespace ValdaDor.Mobile.Repository.Repository.Feedback
{
    using System;
    using System.Threading.Tasks;
    using ValdaDor.Mobile.Abstractions.Cache;
    using ValdaDor.Mobile.Abstractions.Repository;
    using ValdaDor.Mobile.Abstractions.ServiceClients;
    using ValdaDor.Mobile.Models.Old.Models.Outbound.Feedback;
    using ValdaDor.Mobile.Platform.Models.DataModels.Feedback;
    using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
    using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
    using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
    using ValdaDor.Mobile.Platform.Services.Localization;
    using ValdaDor.Mobile.Repository.Mappers;
    using ValdaDor.Mobile.Repository.Mappers.Base;
    using ValdaDor.Mobile.Repository.Repository.Base;
    using ValdaDor.Shared.ServiceClient.Exceptions;

    /// <summary>
    /// Fetches feedback requests and submits ratings. Every failure comes back as a failed result
    /// instead of an exception, each tagged with a FailureType and a message for the user.
    /// </summary>
    public class FeedbackRepository
        : RepositoryBase, IFeedbackRepository
    {
        private readonly IFeedbackServiceClient _feedbackServiceClient;

        public FeedbackRepository(
            ICacheManager cacheManager,
            IFeedbackServiceClient feedbackServiceClient)
            : base(cacheManager)
        {
            _feedbackServiceClient = feedbackServiceClient;
        }


        /// <inheritdoc/>
        public async Task<Result<FeedbackRequestDetail>> GetFeedBack(Guid feedbackUid)
        {
            // The connectivity check runs outside the try block, before any server config is read.
            // It passes a null exception because nothing was thrown.
            if (!IsDeviceOnline())
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.InternetConnectivity, null, LocalizationHelper.Localize(LocalizationKey.ErrorInternetConnectivity));

            try
            {
                // Server status is checked before any token use. When the server reports offline,
                // its own Message is shown to the user instead of a localized string.
                var serverConfig = FetchServerConfig();
                if (!serverConfig.IsOnline)
                {
                    if (!serverConfig.IsOnline)
                        return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ServerOffline, null, serverConfig.Message);
                }

                // The access token and session id both come from this user and are sent with every
                // service call.
                var currentUser = await GetCurrentLoggedInUser(true);

                var serviceResponse = await _feedbackServiceClient
                                                .GetFeedbackRequestDetails(
                                                    currentUser.AccessToken.Token,
                                                    new FeedbackSelectRequestModel()
                                                    {
                                                        FeedbackGuid = feedbackUid,
                                                        SessionUID = currentUser.SessionUid,
                                                    });

                // The mapper wraps the raw service response into a success result.
                var result = FeedbackMapper.GetFeedbackSelectResponseModelToSuccess(serviceResponse);
                return result;
            }
            catch (OAuthException ex)
            {
                // Authorization failures are the only branch here that skips
                // LogServiceClientException.
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.Authorization, ex, LocalizationHelper.Localize(LocalizationKey.ErrorAuthorizationFailed));
            }
            catch (ClientException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.BadRequest, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServerRespondedWithAnErrorStatus));
            }
            catch (ServerException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ServerError, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServerSideProcessingFailed));
            }
            catch (ServiceClientException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.GenericResult, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServiceRespondedWithA3XxStatus));
            }
            catch (ServerOfflineException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.GenericResult, ex, ex.Message);
            }
            catch (ServiceTimeoutException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ServiceTimeout, ex, LocalizationHelper.Localize(LocalizationKey.ErrorSlowOrDroppedInternetConnection));
            }
            catch (Exception ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.Unknown, ex, LocalizationHelper.Localize(LocalizationKey.ErrorUnknownError));
            }
        }

        /// <inheritdoc/>
        public async Task<ResultBase> SubmitNewUserFeedback(int rating, string details)
        {
            if (!IsDeviceOnline())
                return BaseMapper.GenericResultToFailure(FailureType.InternetConnectivity, null, LocalizationHelper.Localize(LocalizationKey.ErrorInternetConnectivity));

            try
            {
                var serverConfig = FetchServerConfig();
                if (!serverConfig.IsOnline)
                {
                    if (!serverConfig.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.ServerOffline, null, serverConfig.Message);
                }

                var currentUser = await GetCurrentLoggedInUser(true);

                // This feedback is not tied to a feedback request, so no FeedbackGuid is sent.
                // Rating and details are passed through without range or null checks.
                await _feedbackServiceClient.SubmitNewUserFeedback(
                    currentUser.AccessToken.Token,
                    new UserFeedbackUpdateRequestModel
                    {
                        Rating = rating,
                        RatingReason = details,
                        SessionUID = currentUser.SessionUid,
                    });

                // This point is reached only if the service call completed without throwing.
                return new ResultBase(true);
            }
            catch (OAuthException ex)
            {
                return BaseMapper.GenericResultToFailure(FailureType.Authorization, ex, LocalizationHelper.Localize(LocalizationKey.ErrorAuthorizationFailed));
            }
            catch (ClientException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.BadRequest, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServerRespondedWithAnErrorStatus));
            }
            catch (ServerException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.ServerError, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServerSideProcessingFailed));
            }
            catch (ServiceClientException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.GenericResult, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServiceRespondedWithA3XxStatus));
            }
            catch (ServerOfflineException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.GenericResult, ex, ex.Message);
            }
            catch (ServiceTimeoutException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeout, ex, LocalizationHelper.Localize(LocalizationKey.ErrorSlowOrDroppedInternetConnection));
            }
            catch (Exception ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.Unknown, ex, LocalizationHelper.Localize(LocalizationKey.ErrorUnknownError));
            }
        }

        /// <inheritdoc/>
        public async Task<ResultBase> CompleteFeedbackRequest(Guid feedbackUid, int rating, string details)
        {
            if (!IsDeviceOnline())
                return BaseMapper.GenericResultToFailure(FailureType.InternetConnectivity, null, LocalizationHelper.Localize(LocalizationKey.ErrorInternetConnectivity));

            try
            {
                var serverConfig = FetchServerConfig();
                if (!serverConfig.IsOnline)
                {
                    if (!serverConfig.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.ServerOffline, null, serverConfig.Message);
                }

                var currentUser = await GetCurrentLoggedInUser(true);

                // This uses SubmitFeedbackRequest, which carries the FeedbackGuid, not
                // SubmitNewUserFeedback.
                await _feedbackServiceClient.SubmitFeedbackRequest(
                    currentUser.AccessToken.Token,
                    new FeedbackUpdateRequestModel()
                    {
                        Rating = rating,
                        RatingReason = details,
                        SessionUID = currentUser.SessionUid,
                        FeedbackGuid = feedbackUid,
                    });

                return new ResultBase(true);
            }
            catch (OAuthException ex)
            {
                return BaseMapper.GenericResultToFailure(FailureType.Authorization, ex, LocalizationHelper.Localize(LocalizationKey.ErrorAuthorizationFailed));
            }
            catch (ClientException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.BadRequest, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServerRespondedWithAnErrorStatus));
            }
            catch (ServerException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.ServerError, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServerSideProcessingFailed));
            }
            catch (ServiceClientException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.GenericResult, ex, LocalizationHelper.Localize(LocalizationKey.ErrorServiceRespondedWithA3XxStatus));
            }
            catch (ServerOfflineException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.GenericResult, ex, ex.Message);
            }
            catch (ServiceTimeoutException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.ServiceTimeout, ex, LocalizationHelper.Localize(LocalizationKey.ErrorSlowOrDroppedInternetConnection));
            }
            catch (Exception ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.Unknown, ex, LocalizationHelper.Localize(LocalizationKey.ErrorUnknownError));
            }
        }
    }
}
