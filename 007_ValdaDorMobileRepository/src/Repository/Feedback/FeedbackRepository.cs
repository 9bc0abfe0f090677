/*
 * Wraps the remote feedback service for the mobile app and turns every outcome into a Result value
 * instead of an exception. Each public method follows the same sequence: check device
 * connectivity, check the server configuration, load the logged-in user, call the service client
 * with that user's access token and session, then map the response. Exceptions raised along that
 * path are caught, most are logged through the base class, and each becomes a typed failure with a
 * localized message. The repository keeps no state of its own beyond the injected service client;
 * the cache manager goes to RepositoryBase.
 */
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

    public class FeedbackRepository
        : RepositoryBase, IFeedbackRepository
    {
        /// <summary>
        /// Remote client used by all three operations; it is only read after construction.
        /// </summary>
        private readonly IFeedbackServiceClient _feedbackServiceClient;

        /// <summary>
        /// The cache manager is handed straight to RepositoryBase, which supplies the connectivity,
        /// server config, current-user and logging helpers used below.
        /// </summary>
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
            // This check sits outside the try block, so it is the cheapest early exit: no server
            // config, user lookup or network call happens while the device reports itself offline.
            if (!IsDeviceOnline())
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));

            try
            {
                // Server-side availability is checked before authenticating, so a server marked
                // offline yields a ServerOfflineException failure carrying the configuration's own
                // message rather than a localized one.
                var serverConfig = FetchServerConfig();
                if (!serverConfig.IsOnline)
                {
                    if (!serverConfig.IsOnline)
                        return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                }

                // The user supplies both the bearer token and the session id for the request; any
                // exception thrown while loading it falls into the catch clauses below.
                var currentUser = await GetCurrentLoggedInUser(true);

                // The feedback is identified only by its Guid plus the caller's session, so the
                // server decides whether this user may see it.
                var serviceResponse = await _feedbackServiceClient
                                                .GetFeedbackRequestDetails(
                                                    currentUser.AccessToken.Token,
                                                    new FeedbackSelectRequestModel()
                                                    {
                                                        FeedbackGuid = feedbackUid,
                                                        SessionUID = currentUser.SessionUid,
                                                    });

                // Only a response that came back without throwing reaches the success mapper.
                var result = FeedbackMapper.GetFeedbackSelectResponseModelToSuccess(serviceResponse);
                return result;
            }
            catch (OAuthException ex)
            {
                // Authorization failures are the one case returned without being logged; every
                // other catch below logs first.
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
            }
            catch (ClientException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
            }
            catch (ServerException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
            }
            catch (ServiceClientException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
            }
            catch (ServerOfflineException ex)
            {
                LogServiceClientException(ex);
                // This failure reuses the exception's own message instead of a localized resource
                // string.
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ServiceClientException, ex, ex.Message);
            }
            catch (ServiceTimeoutException ex)
            {
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
            }
            catch (Exception ex)
            {
                // Catch-all last, because C# requires more specific exception types to come before
                // their bases; anything thrown inside the try block ends here as a generic
                // failure, so the task does not fault for those errors.
                LogServiceClientException(ex);
                return FeedbackMapper.GetFeedbackSelectResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
            }
        }

        /// <inheritdoc/>
        public async Task<ResultBase> SubmitNewUserFeedback(int rating, string details)
        {
            // Same guard-and-catch sequence as GetFeedBack, but the result carries no payload, so
            // failures go through BaseMapper instead of FeedbackMapper.
            if (!IsDeviceOnline())
                return BaseMapper.GenericResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));

            try
            {
                var serverConfig = FetchServerConfig();
                if (!serverConfig.IsOnline)
                {
                    if (!serverConfig.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                }

                var currentUser = await GetCurrentLoggedInUser(true);

                // Unlike CompleteFeedbackRequest, this request carries no feedback Guid, so the
                // rating is sent without being tied to an existing feedback request.
                await _feedbackServiceClient.SubmitNewUserFeedback(
                    currentUser.AccessToken.Token,
                    new UserFeedbackUpdateRequestModel
                    {
                        Rating = rating,
                        RatingReason = details,
                        SessionUID = currentUser.SessionUid,
                    });

                // Success is built directly rather than mapped, because the service call returns
                // nothing to translate.
                return new ResultBase(true, false, "");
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
            catch (ServerOfflineException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, ex, ex.Message);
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

        /// <inheritdoc/>
        public async Task<ResultBase> CompleteFeedbackRequest(Guid feedbackUid, int rating, string details)
        {
            // Answers a specific feedback request identified by feedbackUid, using the same
            // offline, server, user and exception handling as the other two methods.
            if (!IsDeviceOnline())
                return BaseMapper.GenericResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));

            try
            {
                var serverConfig = FetchServerConfig();
                if (!serverConfig.IsOnline)
                {
                    if (!serverConfig.IsOnline)
                        return BaseMapper.GenericResultToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                }

                var currentUser = await GetCurrentLoggedInUser(true);

                // The request combines the rating and reason with both the session and the
                // feedback Guid.
                await _feedbackServiceClient.SubmitFeedbackRequest(
                    currentUser.AccessToken.Token,
                    new FeedbackUpdateRequestModel()
                    {
                        Rating = rating,
                        RatingReason = details,
                        SessionUID = currentUser.SessionUid,
                        FeedbackGuid = feedbackUid,
                    });

                // Reached only when the submission completed without throwing.
                return new ResultBase(true, false, "");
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
            catch (ServerOfflineException ex)
            {
                LogServiceClientException(ex);
                return BaseMapper.GenericResultToFailure(FailureType.ServiceClientException, ex, ex.Message);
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
    }
}
