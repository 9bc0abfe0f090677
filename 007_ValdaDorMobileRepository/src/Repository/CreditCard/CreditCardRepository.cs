/*
 * Wraps the remote credit card calls (list cards, add a card, set a card's status) and turns every
 * outcome into a Result object for the caller. Each method first checks device connectivity, then
 * the server status config, then gets the logged-in user's session uid and calls the card service
 * client, mapping the response through CreditCardMapper or BaseMapper. Exceptions raised inside
 * the try blocks become typed failures with localized messages; all but OAuth failures are also
 * logged. Only the list method uses the local cache. It stores each successful fetch for a month
 * and serves the stored list when the device is offline, the server is flagged offline, or the
 * call times out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;

namespace ValdaDor.Mobile.Repository.Repository.CreditCard
{
    /// <summary>
    /// Connectivity checks, server status, current user, CacheManager and exception logging all
    /// come from RepositoryBase. Each service call sits inside a try whose final catch-all turns
    /// any remaining exception into a failure result.
    /// </summary>
    public class CreditCardRepository : RepositoryBase, ICreditCardRepository
    {
        /// <summary>
        /// Performs the remote card operations; every call made through it is given the current
        /// user's session uid.
        /// </summary>
        private readonly ICreditCardServiceClient _creditCardServiceClient;

        public CreditCardRepository(ICacheManager cacheManager, ICreditCardServiceClient creditCardServiceClient) : base(cacheManager)
        {
            _creditCardServiceClient = creditCardServiceClient;
        }

        /// <summary>
        /// activeOnly is passed only to the service call, never to cache reads. A cached list is
        /// therefore whatever the last successful fetch returned, whichever flag that fetch used.
        /// </summary>
        public async Task<Result<List<Platform.Models.DataModels.CreditCard.CreditCard>>> GetCreditCardList(bool activeOnly)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    // Read before any service call, so a server flagged offline sends the method
                    // to the cache instead of the card service.
                    ServerStatusConfig serverConfig = FetchServerConfig();

                    if (!serverConfig.IsOnline)
                    {
                        // Reads the same local UserCreditCards key that the successful-fetch
                        // branch below writes to.
                        List<Platform.Models.DataModels.CreditCard.CreditCard> cachedCards =
                            await CacheManager.GetStoredObject<List<Platform.Models.DataModels.CreditCard.CreditCard>>(Platform.Models.DataModels.Cache.CacheStorageType.Local, Platform.Models.DataModels.Cache.CacheStorageKeyType.UserCreditCards, null);

                        if (cachedCards != null)
                        {
                            return new Result<List<Platform.Models.DataModels.CreditCard.CreditCard>>(true, true, cachedCards, "Retrieved cached Card List");
                        }

                        // Reached only when no cached list exists, so the caller gets a
                        // ServerOfflineException failure carrying the message from the server
                        // status config.
                        if (!serverConfig.IsOnline)
                            return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);
                    }

                    // The user's session uid identifies the caller to the card service.
                    CurrentLoggedInUser currentUser = await GetCurrentLoggedInUser(true);
                    List<Services.Models.CreditCard.CreditCard> serviceResponse = await _creditCardServiceClient.GetCardList(currentUser.SessionUid, activeOnly);
                    // An empty service list still maps to non-null Data, so it is cached and
                    // overwrites any earlier list.
                    Result<List<Platform.Models.DataModels.CreditCard.CreditCard>> repositoryResult = CreditCardMapper.CreditCardListResponseModelToSuccess(serviceResponse);

                    // A null mapped list skips caching, leaving the previously stored list
                    // available to the fallback paths.
                    if (repositoryResult.Data != null)
                    {
                        #region Caching

                        // Stored locally with a one-month expiry under the key that the offline,
                        // server-offline and timeout branches read back.
                        await CacheManager.InsertObject(Platform.Models.DataModels.Cache.CacheStorageType.Local, Platform.Models.DataModels.Cache.CacheStorageKeyType.UserCreditCards, Platform.Models.DataModels.Cache.CacheStoreExpiryTimeType.OneMonth, repositoryResult.Data, null);

                        #endregion
                    }

                    return repositoryResult;
                }
                catch (OAuthException ex)
                {
                    // OAuth failures are returned without LogServiceClientException, unlike every
                    // other catch in this class.
                    return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // Uses the exception's own message instead of a localized text, and reports it
                    // under the ServiceClientException failure type.
                    return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // A timeout falls back to the cache just like the offline paths. The exception
                    // is logged only when no cached list is found.
                    List<Platform.Models.DataModels.CreditCard.CreditCard> cachedCards =
                        await CacheManager.GetStoredObject<List<Platform.Models.DataModels.CreditCard.CreditCard>>(Platform.Models.DataModels.Cache.CacheStorageType.Local, Platform.Models.DataModels.Cache.CacheStorageKeyType.UserCreditCards, null);

                    if (cachedCards != null)
                    {
                        return new Result<List<Platform.Models.DataModels.CreditCard.CreditCard>>(true, true, cachedCards, "Service call timed out, retrieved cached data");
                    }

                    LogServiceClientException(ex);
                    return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // Catch-all for anything not matched above. It must stay last, because C#
                    // rejects a general catch placed before more specific ones.
                    LogServiceClientException(ex);
                    return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // Device offline: neither the server status nor the service is consulted, only the
                // local cache.
                List<Platform.Models.DataModels.CreditCard.CreditCard> cachedCards =
                    await CacheManager.GetStoredObject<List<Platform.Models.DataModels.CreditCard.CreditCard>>(Platform.Models.DataModels.Cache.CacheStorageType.Local, Platform.Models.DataModels.Cache.CacheStorageKeyType.UserCreditCards, null);

                if (cachedCards != null)
                {
                    return new Result<List<Platform.Models.DataModels.CreditCard.CreditCard>>(true, true, cachedCards, "Retrieved cached Card List");
                }

                // Returned only when the device is offline and nothing is cached.
                return CreditCardMapper.CreditCardListResponseModelToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Does not read or update the cached card list. After a successful add, offline reads of
        /// GetCreditCardList miss the new card until the next successful online fetch.
        /// </summary>
        public async Task<Result<Platform.Models.DataModels.CreditCard.CreditCard>> AddNewCard(Platform.Models.ContextModels.CreditCard.UserCreditCardContext newCard)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    ServerStatusConfig serverConfig = FetchServerConfig();

                    // Unlike the list method there is no cache fallback, so a server flagged
                    // offline fails immediately.
                    if (!serverConfig.IsOnline)
                        return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);

                    // When LinkToCompany is true, currentUser.Company must be non-null. Otherwise
                    // the resulting NullReferenceException ends in the catch-all as a
                    // FailureType.Exception result.
                    CurrentLoggedInUser currentUser = await GetCurrentLoggedInUser(true);
                    // Builds the outgoing card from the context's wrapped values. Alias,
                    // LinkToCompany, IsActive and IsDefault are dereferenced directly, while
                    // Number, FullExpiryDate and Type tolerate null values. Example: LinkToCompany
                    // true gives CompanyId = the user's company id and PaymentCardTypeId 5; false
                    // gives CompanyId 0 and PaymentCardTypeId 2. A number typed as "1234-5678" is
                    // sent as "12345678". A null expiry date passes "" to both expiry helpers, and
                    // Id is always Guid.Empty.
                    Services.Models.CreditCard.CreditCard serviceResponse = await _creditCardServiceClient.AddNewCard(currentUser.SessionUid, new Services.Models.CreditCard.CreditCard()
                    {
                        Alias = newCard.Alias.Value,
                        CompanyId = newCard.LinkToCompany.Value ? currentUser.Company.Id : 0,
                        ExpiryMonth = Platform.Models.Helpers.CreditCardHelper.GetExpiryMonth(newCard.FullExpiryDate.Value ?? ""),
                        ExpiryYear = Platform.Models.Helpers.CreditCardHelper.GetExpiryYear(newCard.FullExpiryDate.Value ?? ""),
                        GroupId = newCard.GroupId,
                        HolderName = newCard.HolderName.Value,
                        Id = Guid.Empty,
                        IsActive = newCard.IsActive.Value,
                        IsDefault = newCard.IsDefault.Value,
                        Number = newCard.Number.Value?.Replace("-", string.Empty),
                        PostingAccount = newCard.PostingAccount,
                        Type = newCard.Type.Value?.Type,
                        PaymentCardTypeId = newCard.LinkToCompany.Value ? 5 : 2
                    });

                    // The result is built from the service's returned card, not from the context
                    // the caller supplied.
                    Result<Platform.Models.DataModels.CreditCard.CreditCard> repositoryResult = CreditCardMapper.AddCreditCardResponseModelToSuccess(serviceResponse);

                    return repositoryResult;
                }
                catch (OAuthException ex)
                {
                    // Not logged, matching the OAuth handling in the other methods.
                    return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // Unlike the list method, a timeout here has no cache to fall back on and is
                    // always logged.
                    LogServiceClientException(ex);
                    return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // Adding a card needs the service, so an offline device gets an Offline failure
                // straight away.
                return CreditCardMapper.AddCreditCardResponseModelToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }

        /// <summary>
        /// Changes a card's status by id and passes the service's integer back inside a
        /// ResultPrimitive. Like AddNewCard, it leaves the cached card list untouched, so a cached
        /// list can show the old status.
        /// </summary>
        public async Task<ResultPrimitive<int>> SetCardStatus(Guid cardId, bool status)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    ServerStatusConfig serverConfig = FetchServerConfig();

                    // No cache fallback: a server flagged offline ends the call with its config
                    // message.
                    if (!serverConfig.IsOnline)
                        return BaseMapper.GenericIntResultToFailure(FailureType.ServerOfflineException, null, serverConfig.Message);

                    CurrentLoggedInUser currentUser = await GetCurrentLoggedInUser(true);
                    // Both the card id and the requested status are forwarded unchanged, with no
                    // local validation of cardId.
                    int serviceResponse = await _creditCardServiceClient.SetCardStatus(currentUser.SessionUid, cardId, status);

                    // The integer is not inspected here. Whatever value the service returns goes
                    // to the success mapper with an empty message.
                    ResultPrimitive<int> repositoryResult = BaseMapper.GenericIntResultToSuccess(serviceResponse, "");
                    return repositoryResult;
                }
                catch (OAuthException ex)
                {
                    // Returned without logging, as in the other OAuth catches.
                    return BaseMapper.GenericIntResultToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // As in the other methods, the exception's own message is kept and tagged as
                    // ServiceClientException.
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // Logged before mapping, the same as in AddNewCard, since there is no cached
                    // value to return.
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // The status change needs the service, so an offline device fails without any
                // network or cache access.
                return BaseMapper.GenericIntResultToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
            }
        }
    }
}
