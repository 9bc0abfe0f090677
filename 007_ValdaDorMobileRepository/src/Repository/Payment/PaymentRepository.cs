/*
 * Fetches payment settlement cards for the logged-in user from the payment service client and
 * wraps each outcome in a Result. Both public methods run the same sequence: check that the device
 * is online, check the server configuration, look up the current user, call the service with that
 * user's session id, and map the response to a success result. Any exception along the way is
 * turned into a failure result with a FailureType and a localized message, so callers never
 * receive a thrown exception. The shared cache manager goes to RepositoryBase, and the online
 * checks and user lookup come from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;
using ServiceModels = ValdaDor.Mobile.Services.Models;

namespace ValdaDor.Mobile.Repository.Repository.Payment
{
    public partial class PaymentRepository : RepositoryBase, IPaymentRepository
    {
        /// <summary>
        /// Service client used for every remote card request; set once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly IPaymentServiceClient _paymentServiceClient;

        /// <summary>
        /// The cache manager goes only to the base class; this class keeps just the payment client.
        /// </summary>
        public PaymentRepository(ICacheManager cacheManager, IPaymentServiceClient paymentServiceClient) : base(cacheManager)
        {
            _paymentServiceClient = paymentServiceClient;
        }

        /// <summary>
        /// Returns the user's default settlement card. Both flags default to false, so inactive and
        /// expired cards are left out unless the caller asks for them.
        /// </summary>
        public async Task<Result<SettlementCard>> GetDefaultSettlementCard(bool includeInActive = false, bool includeExpired = false)
        {
            // The device check comes first so that an offline device gets an Offline failure
            // without any server config read or network call.
            if (IsDeviceOnline())
            {
                try
                {
                    // A server config that reports itself as not online short-circuits with that
                    // config's own message instead of a localized one.
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return PaymentMapper.DefaultSettlementCardToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);

                    // The user is resolved on each call because its SessionUid is what the service
                    // call below sends.
                    var currentUser = await GetCurrentLoggedInUser(true);

                    // The client takes includeExpired before includeInActive, the reverse of this
                    // method's parameter order, so the two must not be swapped when editing.
                    var serviceResponse = await _paymentServiceClient.GetDefaultSettlementCard(currentUser.SessionUid, includeExpired, includeInActive);

                    // Only a call that threw nothing reaches the mapper; every failure path
                    // returns from a catch block instead.
                    var result = PaymentMapper.DefaultSettlementCardToSuccess(serviceResponse);

                    return result;
                }
                catch (OAuthException exc)
                {
                    // An expired or rejected login is not logged and returns the session-expired
                    // text so the caller can treat it as a sign-in problem.
                    return PaymentMapper.DefaultSettlementCardToFailure(FailureType.OAuthAuthorizationException, exc, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException exc)
                {
                    // Client, server, service-client, server-offline and timeout errors are each
                    // logged before being mapped to their own FailureType.
                    LogServiceClientException(exc);

                    return PaymentMapper.DefaultSettlementCardToFailure(FailureType.ClientException, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exc)
                {
                    LogServiceClientException(exc);

                    return PaymentMapper.DefaultSettlementCardToFailure(FailureType.ServerException, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exc)
                {
                    LogServiceClientException(exc);

                    return PaymentMapper.DefaultSettlementCardToFailure(FailureType.ServiceClientException, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exc)
                {
                    LogServiceClientException(exc);

                    // Reports the exception's own message rather than a localized string, under
                    // the ServiceClientException failure type.
                    return PaymentMapper.DefaultSettlementCardToFailure(FailureType.ServiceClientException, exc, exc.Message);
                }
                catch (ServiceTimeoutException exc)
                {
                    LogServiceClientException(exc);

                    return PaymentMapper.DefaultSettlementCardToFailure(FailureType.ServiceTimeoutException, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exc)
                {
                    LogServiceClientException(exc);

                    // The last catch turns any other exception into a generic Exception failure,
                    // so nothing escapes the method.
                    return PaymentMapper.DefaultSettlementCardToFailure(FailureType.Exception, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
                return PaymentMapper.DefaultSettlementCardToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Returns the settlement cards for the given travellers, using the same online checks and
        /// error mapping as the default card lookup.
        /// </summary>
        public async Task<Result<List<SettlementCard>>> GetSettlementCardList(List<Traveller> travellers, bool includeInActive = false, bool includeExpired = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    // Same server config gate as the single-card lookup, checked before the user
                    // lookup.
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return PaymentMapper.SettlementCardListToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);

                    // The current user's session id goes with the request alongside the traveller
                    // ids.
                    var currentUser = await GetCurrentLoggedInUser(true);

                    // Only each traveller's Id is copied into the request; an empty list sends an
                    // empty Travellers list, while a null list makes Select throw, which the final
                    // catch reports as an Exception failure.
                    var serviceResponse = await _paymentServiceClient.GetSettlementCardList(
                                                                                            currentUser.SessionUid,
                                                                                            new ServiceModels.Payment.CardOptions
                                                                                            {
                                                                                                Travellers = travellers.Select(x => new ServiceModels.Shared.TravellerBase { Id = x.Id }).ToList(),
                                                                                                IncludeExpired = includeExpired,
                                                                                                IncludeInactive = includeInActive,
                                                                                            });

                    // Maps the service response into a successful list result.
                    var result = PaymentMapper.SettlementCardListToSuccess(serviceResponse);

                    return result;
                }
                catch (OAuthException exc)
                {
                    // As with the default card, an authorization failure returns the
                    // session-expired message without logging.
                    return PaymentMapper.SettlementCardListToFailure(FailureType.OAuthAuthorizationException, exc, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException exc)
                {
                    LogServiceClientException(exc);

                    return PaymentMapper.SettlementCardListToFailure(FailureType.ClientException, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exc)
                {
                    LogServiceClientException(exc);

                    return PaymentMapper.SettlementCardListToFailure(FailureType.ServerException, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exc)
                {
                    LogServiceClientException(exc);

                    return PaymentMapper.SettlementCardListToFailure(FailureType.ServiceClientException, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exc)
                {
                    LogServiceClientException(exc);

                    // Like the default card method, the server-offline case passes the exception's
                    // message through unchanged.
                    return PaymentMapper.SettlementCardListToFailure(FailureType.ServiceClientException, exc, exc.Message);
                }
                catch (ServiceTimeoutException exc)
                {
                    LogServiceClientException(exc);

                    return PaymentMapper.SettlementCardListToFailure(FailureType.ServiceTimeoutException, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exc)
                {
                    LogServiceClientException(exc);

                    // Catches everything not matched above, including a null traveller list, and
                    // returns a generic failure after logging.
                    return PaymentMapper.SettlementCardListToFailure(FailureType.Exception, exc, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
                return PaymentMapper.SettlementCardListToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
