/*
 * Expense data on the device is fetched through the expense service client and copied into the
 * local cache managed by the base class, which also serves as the fallback. Each public method
 * follows the same path: check that the device is online, read the server status, answer from
 * cache if allowed, fetch with the current user's SessionUid, map the response to a Result, store
 * it, and turn each exception type into a FailureType with a localized message. Receipts use two
 * cache lists: Receipts holds what the server knows, and OfflineReceipts queues unsent ones. The
 * private helpers fill, merge and drain that queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.Enums.Sync;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Result = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary.ExpenseSummaryOverview>;
using CartCategoryRulesResult =
    ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<System.Collections.Generic.List<ValdaDor.Mobile.Platform.Models.DataModels.Category.ExpenseCategoryRules>>;
using CartResult = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType.ExpenseCart>;
using ExpenseCategoryResult =
    ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<System.Collections.Generic.List<ValdaDor.Mobile.Platform.Models.DataModels.Category.ExpenseCategoryRules>>;
using ExpenseLinkedTripResult =
    ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<System.Collections.Generic.List<ValdaDor.Mobile.Platform.Models.DataModels.Expense.Trip.ExpenseLinkedTrip>>;
using ExpensePermissionsResult = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<ValdaDor.Mobile.Platform.Models.DataModels.Permissions.ExpensePermissions>;
using ExpenseService = ValdaDor.Mobile.Services.Models.Expense.Summary;


namespace ValdaDor.Mobile.Repository.Repository.Expense
{
    /// <summary>
    /// The class holds no state besides its two injected collaborators. Everything that outlives a
    /// call sits in CacheManager under a CacheStorageKeyType key, sometimes with a string sub-key,
    /// so methods share data only by reading and writing the same keys.
    /// </summary>
    public class ExpenseRepository : RepositoryBase, IExpenseRepository
    {
        /// <summary>
        /// Only ExpenseMapper.ExpenseCartModelToSuccess in GetClaimDetail receives this, so the
        /// attachments of a cart can be resolved while it is mapped. No other method here uses it.
        /// </summary>
        private readonly IAttachmentRepository _attachmentRepository;
        /// <summary>
        /// Every remote call in this class goes through this client, always with the SessionUid of
        /// the user returned by GetCurrentLoggedInUser(true).
        /// </summary>
        private readonly IExpenseServiceClient _expenseServiceClient;

        /// <summary>
        /// The cache manager is handed to RepositoryBase, which exposes it as CacheManager. The
        /// other two arguments are stored as given with no null check, so a null client shows up
        /// only when a method calls it; inside a try block that becomes FailureType.Exception.
        /// </summary>
        public ExpenseRepository(
            ICacheManager cacheManager,
            IExpenseServiceClient expenseServiceClient,
            IAttachmentRepository attachmentRepository)
            : base(cacheManager)
        {
            _expenseServiceClient = expenseServiceClient;
            _attachmentRepository = attachmentRepository;
        }

        /// <summary>
        /// Returns the user's claim summary. With getCached true, a stored summary is returned
        /// without a network call. With getCached false and the server reported online, the service
        /// is always called, and the fresh summary replaces the single ExpenseSummary cache entry,
        /// which uses no sub-key.
        /// </summary>
        public async Task<Result> GetExpenseClaimSummary(bool getCached = false)
        {
            // The try block is the only statement guarded by IsDeviceOnline. When the device is
            // offline, control skips every catch clause and reaches the cache-only fallback after
            // them.
            if (IsDeviceOnline())
                try
                {
                    // FetchServerConfig is called synchronously. Its IsOnline flag decides whether
                    // the service may be called, and its Message becomes the failure text when it
                    // may not.
                    var serverOffline = FetchServerConfig();
                    // Two cases lead into the cache read: the caller asked for cache, or the
                    // server is flagged offline. Example: getCached false and IsOnline false
                    // returns the stored summary if there is one, or else a ServerOfflineException
                    // failure that carries the server's own message.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached =
                            await CacheManager.GetStoredObject<
                                ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary.ExpenseSummaryOverview>(
                                CacheStorageType.Local, CacheStorageKeyType.ExpenseSummary, null);
                        // A hit returns success at once, even when the server is online. Only null
                        // counts as a miss, so any stored summary stops a getCached call from
                        // reaching the service.
                        if (cached != null)
                            return new Result(true, true, cached,
                                "Retrieved cached Claim Summary", FailureType.Default, null);

                        // This is reached only on a miss. If the server is online, getCached must
                        // have been true, so the code falls through and fetches from the service
                        // instead of failing.
                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    // Every method in this class passes true here, and the returned user supplies
                    // the SessionUid for the service call that follows.
                    var currentUser = await GetCurrentLoggedInUser(true);

                    var serviceResponse =
                        await _expenseServiceClient.GetClaimSummary(currentUser.SessionUid);

                    var result = ExpenseMapper.ExpenseSummaryOverviewModelToSuccess(serviceResponse);
                    // Null Data is returned as it is and not cached, so an empty mapping never
                    // overwrites a summary that was stored earlier.
                    if (result.Data == null)
                    {
                        return result;
                    }

                    // The summary is stored with the Default expiry type under ExpenseSummary and
                    // replaces any earlier entry. The getCached branch and both fallbacks read
                    // this same key.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.ExpenseSummary,
                        CacheStoreExpiryTimeType.Default, result.Data);
                    return result;
                }
                catch (OAuthException ex)
                {
                    // OAuth failures are returned without calling LogServiceClientException,
                    // unlike every other handler in this method.
                    return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    // Client, server and general service-client errors are each logged and mapped
                    // to the FailureType of the same name with its own localized message. None of
                    // these handlers reads the cache.
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    // ServerOfflineException is reported as FailureType.ServiceClientException with the
                    // exception's own message, not ServerOffline.
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // A timeout is the only exception here that falls back to the stored summary.
                    // A hit returns success with a timeout note and is not logged; only a miss is
                    // logged and reported as ServiceTimeoutException.
                    var timeoutCache =
                        await CacheManager.GetStoredObject<
                            ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary.ExpenseSummaryOverview>(
                            CacheStorageType.Local, CacheStorageKeyType.ExpenseSummary, null);
                    if (timeoutCache != null)
                        return new Result(true, true, timeoutCache,
                            "Service call timed out, retrieved cached data", FailureType.Default, null);
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // Any other exception lands here as FailureType.Exception, including one
                    // thrown by the cache calls or the mapper inside the try.
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // On the device-offline path the stored summary, if present, is returned as success.
            // Without one the result is an Offline failure with the localized device-offline text.
            var offlineCache =
                await CacheManager.GetStoredObject<
                    ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary.ExpenseSummaryOverview>(
                    CacheStorageType.Local, CacheStorageKeyType.ExpenseSummary, null);
            if (offlineCache != null)
                return new Result(true, true, offlineCache,
                    "Retrieved cached Expense Summary", FailureType.Default, null);

            return ExpenseMapper.ExpenseSummaryOverviewModelToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Cart details are cached per cart under ExpenseDetail, with cartId.ToString() as the
        /// sub-key. itemNumber is sent to the service but is not part of the key. Example: a fetch
        /// for cartId 42 is stored under "42", and that entry then answers a request for any
        /// itemNumber of cart 42.
        /// </summary>
        public async Task<CartResult> GetClaimDetail(int cartId, short itemNumber, bool getCached = false)
        {
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    // When getCached is set or the server is flagged offline, the entry for this
                    // cartId is read first. A miss while the server is online falls through to the
                    // fetch.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached =
                            await CacheManager.GetStoredObject<
                                ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType.ExpenseCart>(
                                CacheStorageType.Local, CacheStorageKeyType.ExpenseDetail, cartId.ToString());
                        if (cached != null)
                            return new CartResult(true, true, cached,
                                "Retrieved cached Claim Detail", FailureType.Default, null);

                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.ExpenseCartModelToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    var currentUser = await GetCurrentLoggedInUser(true);

                    var serviceResponse =
                        await _expenseServiceClient.GetClaimDetail(currentUser.SessionUid, cartId, itemNumber);

                    // This mapping is awaited because it receives _attachmentRepository; it is the
                    // only mapper call in this class that is awaited. Anything it throws is
                    // handled by the catch clauses below.
                    var result = await ExpenseMapper.ExpenseCartModelToSuccess(serviceResponse, _attachmentRepository);
                    // A null cart is returned uncached, so the entry for this cartId keeps its
                    // earlier value.
                    if (result.Data == null)
                    {
                        return result;
                    }

                    // The sub-key here must be the same string the reads above and the fallbacks
                    // below use. Otherwise a stored cart would never be found again.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.ExpenseDetail,
                        CacheStoreExpiryTimeType.Default, result.Data, cartId.ToString());
                    return result;
                }
                catch (OAuthException ex)
                {
                    // As in the summary method, OAuth failures are returned without being logged.
                    return ExpenseMapper.ExpenseCartModelToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCartModelToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCartModelToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCartModelToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCartModelToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // On timeout the cart for this cartId is looked up in cache. A hit returns
                    // success with a timeout message and writes no log entry.
                    var timeoutCache =
                        await CacheManager.GetStoredObject<
                            ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType.ExpenseCart>(
                            CacheStorageType.Local, CacheStorageKeyType.ExpenseDetail, cartId.ToString());
                    if (timeoutCache != null)
                        return new CartResult(true, true, timeoutCache,
                            "Service call timed out, retrieved cached data", FailureType.Default, null);
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCartModelToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCartModelToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // When the device is offline, only the entry for this exact cartId can answer. Carts
            // of other ids cached earlier are not consulted.
            var offlineCache =
                await CacheManager.GetStoredObject<
                    ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType.ExpenseCart>(
                    CacheStorageType.Local, CacheStorageKeyType.ExpenseDetail, cartId.ToString());
            if (offlineCache != null)
                return new CartResult(true, true, offlineCache,
                    "Retrieved cached Expense Detail", FailureType.Default, null);

            return ExpenseMapper.ExpenseCartModelToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Sends the full list of cost-center allocations for a cart or cart item and returns a
        /// plain success. Nothing is read from or written to the cache, and the cached
        /// ExpenseDetail for the cart is not refreshed. A later GetClaimDetail with getCached true
        /// can therefore still show the earlier allocations.
        /// </summary>
        public async Task<ResultBase> UpdateCostCenters(
            List<ValdaDor.Mobile.Platform.Models.DataModels.Shared.CostCenterAllocation> costCenters, int cartId, short itemNumber)
        {
            if (IsDeviceOnline())
                try
                {
                    // Write calls have no cached data to fall back on, so a server flagged offline
                    // ends the call at once with its message.
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return BaseMapper.GenericIntResultToFailure(FailureType.ServerOfflineException, null,
                            serverOffline.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);

                    // Each platform allocation is copied field by field into a new service model.
                    // A null costCenters list throws in the loop and is returned as
                    // FailureType.Exception.
                    var serviceCostCenters = new List<ValdaDor.Mobile.Services.Models.Shared.CostCenterAllocation>();
                    // A cartId of 0 keeps each allocation's own CartId, and any other value
                    // replaces it. A non-zero itemNumber keeps each allocation's own ItemNumber,
                    // and 0 forces 0. Example: cartId 42 with itemNumber 0 sends CartId 42 and
                    // ItemNumber 0 on every row; cartId 0 with itemNumber 3 sends each row's own
                    // CartId and ItemNumber.
                    foreach (var center in costCenters)
                        serviceCostCenters.Add(new ValdaDor.Mobile.Services.Models.Shared.CostCenterAllocation {
                            Id = center.Id,
                            Name = center.Name,
                            Code = center.Code,
                            Note = center.Note,
                            Amount = center.Amount,
                            Percentage = center.Percentage,
                            CartId = cartId == 0 ? center.CartId : cartId,
                            ItemNumber = (short)(itemNumber != 0 ? center.ItemNumber : 0)
                        });


                    // The service call returns nothing that is used here. Reaching the next line
                    // means it completed without throwing, and failures arrive only as the
                    // exceptions caught below.
                    await _expenseServiceClient.UpdateCostCenters(currentUser.SessionUid,serviceCostCenters, cartId, itemNumber);

                    // Success and failure come from different BaseMapper helpers, and both are
                    // returned through ResultBase. The success message is empty.
                    var result = BaseMapper.GenericResultToSuccess("");
                    return result;
                }
                catch (OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // There is no cached fallback for a timeout here, so it is logged and reported
                    // like the other errors.
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // When the device is offline the update always fails. No queue exists for cost-center
            // changes, so the caller has to send them again once online.
            return BaseMapper.GenericIntResultToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// The form-of-payment list is cached as one list under FormOfPaymentList, with no sub-key
        /// and the OneHour expiry type rather than Default.
        /// </summary>
        public async Task<Result<List<FormOfPayment>>> GetFormOfPayment(bool getCached = false)
        {
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    // The cache is read first when the caller asks for it or the server is flagged
                    // offline. A stored empty list still counts as a hit, because only null is
                    // treated as a miss.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached =
                            await CacheManager.GetStoredObject<List<FormOfPayment>>(
                                CacheStorageType.Local, CacheStorageKeyType.FormOfPaymentList, null);
                        if (cached != null)
                            return new Result<List<FormOfPayment>>(true, true, cached,
                                "Retrieved cached Form of payment List", FailureType.Default, null);

                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    var currentUser = await GetCurrentLoggedInUser(true);

                    var serviceResponse =
                        await _expenseServiceClient.GetFormOfPayment(currentUser.SessionUid);

                    var result = ExpenseMapper.FormOfPaymentModelToSuccess(serviceResponse);
                    // Null Data is returned without caching, so the previously stored list
                    // survives a fetch that mapped to nothing.
                    if (result.Data == null)
                    {
                        return result;
                    }

                    // The fresh list replaces the stored one under the OneHour expiry type.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.FormOfPaymentList,
                        CacheStoreExpiryTimeType.OneHour, result.Data);
                    return result;
                }
                catch (OAuthException ex)
                {
                    return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // A timeout returns the stored list as success when one exists. Only a miss is
                    // logged and reported as ServiceTimeoutException.
                    var timeoutCache =
                        await CacheManager.GetStoredObject<List<FormOfPayment>>(
                            CacheStorageType.Local, CacheStorageKeyType.FormOfPaymentList, null);
                    if (timeoutCache != null)
                        return new Result<List<FormOfPayment>>(true, true, timeoutCache,
                            "Service call timed out, retrieved cached data", FailureType.Default, null);
                    LogServiceClientException(ex);
                    return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // When the device is offline the stored list is the only source. Without it the call
            // fails with FailureType.Offline.
            var offlineCache =
                await CacheManager.GetStoredObject<List<FormOfPayment>>(
                    CacheStorageType.Local, CacheStorageKeyType.FormOfPaymentList, null);
            if (offlineCache != null)
                return new Result<List<FormOfPayment>>(true, true, offlineCache,
                    "Retrieved cached form of payment", FailureType.Default, null);
            return ExpenseMapper.FormOfPaymentModelToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// The categories are cached per query, keyed by businessUnitId, filter and the type flags,
        /// so a cached list answers only the query that fetched it.
        /// </summary>
        public async Task<CartCategoryRulesResult> GetExpenseCategories(int businessUnitId, string filter,
            bool isAdvance, bool isAllowance, bool isTripExpense, bool isGeneralExpense, bool getCached = false)
        {
            // Example: businessUnitId 5, filter "taxi", isAdvance false, isAllowance false,
            // isTripExpense true and isGeneralExpense false give the key
            // "5|taxi|False|False|True|False". A null filter becomes an empty segment, so null and
            // "" share one entry.
            var cacheKey = string.Join("|", businessUnitId, filter, isAdvance, isAllowance, isTripExpense, isGeneralExpense);
            // The key is built before the online check because the offline fallback at the end of
            // the method needs the same key.
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    // Only the entry for this exact combination of arguments is consulted. A list
                    // cached for another filter or flag set never answers this query.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached =
                            await CacheManager.GetStoredObject<List<ValdaDor.Mobile.Platform.Models.DataModels.Category.ExpenseCategoryRules>>(
                                CacheStorageType.Local, CacheStorageKeyType.ExpenseCategoryRulesList, cacheKey);
                        if (cached != null)
                            return new ExpenseCategoryResult(true, true, cached,
                                "Retrieved cached Expense categories rules List", FailureType.Default, null);

                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    var currentUser = await GetCurrentLoggedInUser(true);

                    // All six query values go to the service unchanged; getCached affects only the
                    // cache branch.
                    var serviceResponse =
                        await _expenseServiceClient.GetExpenseCategories(currentUser.SessionUid, businessUnitId,
                            filter, isAdvance, isAllowance, isTripExpense,
                            isGeneralExpense);

                    var result = ExpenseMapper.ExpenseCategoriesModelToSuccess(serviceResponse);
                    // Null Data is returned uncached, so the entry for this key keeps its earlier
                    // list.
                    if (result.Data == null)
                    {
                        return result;
                    }

                    // The list is stored under the combined key with the OneHour expiry type. Each
                    // distinct query gets its own entry, so different filters leave several lists
                    // side by side.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.ExpenseCategoryRulesList,
                        CacheStoreExpiryTimeType.OneHour, result.Data, cacheKey);
                    return result;
                }
                catch (OAuthException ex)
                {
                    return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // A timeout falls back to the list cached for this key only, with the same hit
                    // and miss handling as the other read methods.
                    var timeoutCache =
                        await CacheManager.GetStoredObject<List<ValdaDor.Mobile.Platform.Models.DataModels.Category.ExpenseCategoryRules>>(
                            CacheStorageType.Local, CacheStorageKeyType.ExpenseCategoryRulesList, cacheKey);
                    if (timeoutCache != null)
                        return new ExpenseCategoryResult(true, true, timeoutCache,
                            "Service call timed out, retrieved cached data", FailureType.Default, null);
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // When the device is offline the list is looked up under the same combined key, so a
            // query never fetched while online has nothing to return.
            var offlineCache =
                await CacheManager.GetStoredObject<List<ValdaDor.Mobile.Platform.Models.DataModels.Category.ExpenseCategoryRules>>(
                    CacheStorageType.Local, CacheStorageKeyType.ExpenseCategoryRulesList, cacheKey);
            if (offlineCache != null)
                return new ExpenseCategoryResult(true, true, offlineCache,
                    "Retrieved cached form of payment", FailureType.Default, null);
            return ExpenseMapper.ExpenseCategoriesModelToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Trips are never cached. Every call needs both device and server online, and any failure,
        /// a timeout included, comes back without data.
        /// </summary>
        public async Task<ExpenseLinkedTripResult> GetTripsToLink()
        {
            if (IsDeviceOnline())
                try
                {
                    // A server flagged offline returns ServerOfflineException with the server's
                    // message before the user is looked up.
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.TripModelToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);

                    // Unlike the other fetches, this call also passes the company id and user id
                    // of the logged-in user. A null Company or User throws here and is reported as
                    // FailureType.Exception.
                    var serviceResponse =
                        await _expenseServiceClient.GetTripList(currentUser.SessionUid, currentUser.Company.Id,
                            currentUser.User.Id);

                    // The mapped result is returned without a null check, since no cache entry has
                    // to be protected.
                    var result = ExpenseMapper.TripModelToSuccess(serviceResponse);
                    return result;
                }
                catch (OAuthException ex)
                {
                    return ExpenseMapper.TripModelToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.TripModelToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.TripModelToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.TripModelToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.TripModelToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // A timeout has no cache to fall back on, so it is logged and returned as
                    // ServiceTimeoutException.
                    LogServiceClientException(ex);
                    return ExpenseMapper.TripModelToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.TripModelToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // When the device is offline the result is always an Offline failure, because no trip
            // list is ever stored.
            return ExpenseMapper.TripModelToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Permissions are cached under ExpensePermissions with no sub-key and the OneDay expiry
        /// type, as the receipt lists are.
        /// </summary>
        public async Task<ExpensePermissionsResult> GetExpensePermissions(bool getCached = false)
        {
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    // The cache is read first when getCached is set or the server is flagged
                    // offline. A miss with the server online falls through to the service.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached =
                            await CacheManager.GetStoredObject<ExpensePermissions>(
                                CacheStorageType.Local, CacheStorageKeyType.ExpensePermissions, null);
                        if (cached != null)
                            return new ExpensePermissionsResult(true, true, cached,
                                "Retrieved cached Form of payment List", FailureType.Default, null);

                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.ExpensePermissionsToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    var currentUser = await GetCurrentLoggedInUser(true);

                    var serviceResponse =
                        await _expenseServiceClient.GetExpensePermissions(currentUser.SessionUid);

                    var result = ExpenseMapper.ExpensePermissionsToSuccess(serviceResponse);
                    // Null Data is returned uncached, so stored permissions survive a fetch that
                    // mapped to nothing.
                    if (result.Data == null)
                    {
                        return result;
                    }

                    // The fresh permissions replace the stored entry with the OneDay expiry type.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.ExpensePermissions,
                        CacheStoreExpiryTimeType.OneDay, result.Data);
                    return result;
                }
                catch (OAuthException ex)
                {
                    return ExpenseMapper.ExpensePermissionsToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpensePermissionsToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpensePermissionsToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpensePermissionsToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpensePermissionsToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // A timeout returns stored permissions as success when present. Only a miss is
                    // logged and reported.
                    var timeoutCache =
                        await CacheManager.GetStoredObject<ExpensePermissions>(
                            CacheStorageType.Local, CacheStorageKeyType.ExpensePermissions, null);
                    if (timeoutCache != null)
                        return new ExpensePermissionsResult(true, true, timeoutCache,
                            "Service call timed out, retrieved cached data", FailureType.Default, null);
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpensePermissionsToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ExpensePermissionsToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // When the device is offline the stored permissions are the only source. Without them
            // the call fails with FailureType.Offline.
            var offlineCache =
                await CacheManager.GetStoredObject<ExpensePermissions>(
                    CacheStorageType.Local, CacheStorageKeyType.ExpensePermissions, null);
            if (offlineCache != null)
                return new ExpensePermissionsResult(true, true, offlineCache,
                    "Retrieved cached form of payment", FailureType.Default, null);
            return ExpenseMapper.ExpensePermissionsToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Apart from the cache-first branch and the server-offline return, the list callers
        /// receive is the server list merged with the OfflineReceipts queue by getOfflineReceipts.
        /// That holds after a fresh fetch, on every error and when the device is offline. Errors
        /// still return the merged list, built with false as the first constructor flag and the
        /// matching FailureType, so receipts can be shown while the failure is reported.
        /// </summary>
        public async Task<Result<List<ReceiptAttachment>>> GetReceipts(bool getCached = false)
        {
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    // A hit returns the Receipts list as stored, without merging the queue again.
                    // That list is whatever the last fetch wrote, and the last fetch already wrote
                    // the merged version.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached =
                            await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                                CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
                        if (cached != null)
                            return new Result<List<ReceiptAttachment>>(true, true, cached,
                                "Retrieved cached List", FailureType.Default, null);

                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    var currentUser = await GetCurrentLoggedInUser(true);
                    var serviceResponse = await _expenseServiceClient.GetReceipts(currentUser.SessionUid);
                    // If the mapper yields null Data, getOfflineReceipts(null) loads the stored
                    // Receipts list instead. The cache below is then rewritten with the old list
                    // plus any queued receipts, never with null.
                    var result = ExpenseMapper.ReceiptAttachmentListToSuccess(serviceResponse);
                    result.Data = await getOfflineReceipts(result.Data);

                    // The merged list, queued receipts included, is what gets cached. This lets
                    // GetReceiptById and the cache-first branches find receipts that were never
                    // sent.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.Receipts,
                        CacheStoreExpiryTimeType.OneDay, result.Data);
                    return result;
                }
                catch (OAuthException ex)
                {
                    // OAuth errors are logged here, unlike in every other method of this class.
                    // Like each handler below, this one returns the merged cached list rather than
                    // an empty failure.
                    LogServiceClientException(ex);
                    var receipts = await getOfflineReceipts();
                    return new Result<List<ReceiptAttachment>>(false, true, receipts,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException),
                        FailureType.OAuthAuthorizationException, ex);
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    // Called with no argument, getOfflineReceipts reads the stored Receipts list.
                    // Each handler therefore returns what the last successful fetch cached, plus
                    // anything queued since.
                    var receipts = await getOfflineReceipts();
                    return new Result<List<ReceiptAttachment>>(false, true, receipts,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryClientException),
                        FailureType.ClientException, ex);
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    var receipts = await getOfflineReceipts();
                    return new Result<List<ReceiptAttachment>>(false, true, receipts,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServerException),
                        FailureType.ServerException, ex);
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    var receipts = await getOfflineReceipts();
                    return new Result<List<ReceiptAttachment>>(false, true, receipts,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException),
                        FailureType.ServiceClientException, ex);
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    var receipts = await getOfflineReceipts();
                    return new Result<List<ReceiptAttachment>>(false, true, receipts,
                        ex.Message,
                        FailureType.ServiceClientException, ex);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    var receipts = await getOfflineReceipts();
                    return new Result<List<ReceiptAttachment>>(false, true, receipts,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException),
                        FailureType.ServiceTimeoutException, ex);
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    var receipts = await getOfflineReceipts();
                    return new Result<List<ReceiptAttachment>>(false, true, receipts,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured), FailureType.Exception,
                        ex);
                }

            // When the device is offline, an empty merge counts as a failure and only a non-empty
            // list is returned as success. getOfflineReceipts never returns null, so Count can be
            // read directly.
            var offlineReceipts = await getOfflineReceipts();
            if (offlineReceipts.Count > 0)
                return new Result<List<ReceiptAttachment>>(true, true, offlineReceipts,
                    "Retrieved offline cached list", FailureType.Default, null);

            return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// A single receipt has no cache key of its own. Every cache lookup here searches the
        /// stored Receipts list by Id and takes the first match, so a receipt missing from that
        /// list is never served from cache.
        /// </summary>
        public async Task<Result<ReceiptAttachment>> GetReceiptById(int receiptId, bool getCached = false)
        {
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached =
                            await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                                CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
                        // The null-conditional covers a missing list. getCached helps only when
                        // the id is in the stored list, and with the server online a miss falls
                        // through to the service.
                        var receipt = cached?.FirstOrDefault(x => x.Id == receiptId);
                        if (receipt != null)
                            return new Result<ReceiptAttachment>(true, true, receipt,
                                "Retrieved cached Form of payment List", FailureType.Default, null);

                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.ReceiptByIdListToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    var currentUser = await GetCurrentLoggedInUser(true);

                    var serviceResponse =
                        await _expenseServiceClient.GetReceiptById(currentUser.SessionUid, receiptId);

                    var result = ExpenseMapper.ReceiptByIdListToSuccess(serviceResponse);
                    // Null Data returns without touching the Receipts list.
                    if (result.Data == null)
                    {
                        return result;
                    }

                    // The receipt replaces its own entry in the cached Receipt list, which the list
                    // methods and the lookups above read as List<ReceiptAttachment>. A receipt not
                    // in that list, or no list at all, leaves the cache as it is.
                    var cachedReceipts =
                        await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                            CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
                    // Example: stored ids [7, 9] and a fetched receipt with id 9 give index 1.
                    // Entry 1 is replaced and the list is saved again with the OneDay expiry type.
                    // An id that is not stored gives -1, and nothing is written.
                    var cachedIndex = cachedReceipts?.FindIndex(x => x.Id == result.Data.Id) ?? -1;
                    if (cachedIndex >= 0)
                    {
                        cachedReceipts[cachedIndex] = result.Data;
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.Receipts,
                            CacheStoreExpiryTimeType.OneDay, cachedReceipts);
                    }
                    return result;
                }
                catch (OAuthException ex)
                {
                    return ExpenseMapper.ReceiptByIdListToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptByIdListToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptByIdListToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptByIdListToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptByIdListToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    var timeoutCache =
                        await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                            CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
                    // A timeout searches the stored list for this receipt. A hit returns success
                    // and writes no log entry.
                    var timeoutReceipt = timeoutCache?.FirstOrDefault(x => x.Id == receiptId);
                    if (timeoutReceipt != null)
                        return new Result<ReceiptAttachment>(true, true, timeoutReceipt,
                            "Retrieved cached Receipt", FailureType.Default, null);
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptByIdListToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptByIdListToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            var offlineCache =
                await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                    CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
            // When the device is offline the receipt comes only from the stored Receipts list,
            // which after a fetch also holds queued offline receipts.
            var offlineReceipt = offlineCache?.FirstOrDefault(x => x.Id == receiptId);
            if (offlineReceipt != null)
                return new Result<ReceiptAttachment>(true, true, offlineReceipt,
                    "Retrieved cached Receipt", FailureType.Default, null);
            return ExpenseMapper.ReceiptByIdListToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Uploads receipts. On success the returned ones are dropped from the OfflineReceipts
        /// queue. On any failure, and whenever the device is offline, the inputs are queued instead
        /// so a later sync can send them again. The Receipts list itself is not changed here.
        /// </summary>
        public async Task<Result<List<ReceiptAttachment>>> SyncReceipts(
            List<ReceiptAttachment> receipts)
        {
            // didFail is set in every catch and on the early ServerOffline return, so that the
            // finally block can queue the receipts.
            var didFail = false;
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                    {
                        didFail = true;
                        return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    var currentUser = await GetCurrentLoggedInUser(true);

                    // Receipts are converted by ExpenseMapper.MapReceiptAttachmentForService
                    // before the upload. The list the service sends back is what gets mapped and
                    // returned.
                    var returnedAttachments =
                        await _expenseServiceClient.SyncReceipts(currentUser.SessionUid,
                            ExpenseMapper.MapReceiptAttachmentForService(receipts));

                    var result = ExpenseMapper.ReceiptAttachmentListToSuccess(returnedAttachments);
                    // Null Data returns without setting didFail, so the finally block queues
                    // nothing, and the inputs are neither removed from the queue nor saved to it.
                    if (result.Data == null)
                    {
                        return result;
                    }
                    // Removal matches on the OfflineSyncGuid of the returned attachments. A queued
                    // receipt leaves the queue only if the service hands back the same
                    // OfflineSyncGuid it was queued with.
                    await removeOfflineReceipt(result.Data);
                    return result;
                }
                catch (OAuthException ex)
                {
                    didFail = true;
                    // No catch here returns cached data. The inputs are queued by the finally
                    // block, and the caller gets only the failure.
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    didFail = true;
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    didFail = true;
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    didFail = true;
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    didFail = true;
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    didFail = true;
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    didFail = true;
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
                finally
                {
                    // The finally block runs after every return from the try and catch blocks. The
                    // flag stops a successful upload from being queued again. If
                    // saveOfflineReceipts throws here, that exception leaves this method.
                    if (didFail) await saveOfflineReceipts(receipts);
                }

            // When the device is offline no upload is tried. The receipts go straight to the
            // queue, and saveOfflineReceipts gives each one an OfflineSyncGuid and RequiresSync
            // status on the caller's own objects.
            await saveOfflineReceipts(receipts);
            return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Delta fetch since lastSyncDate. The result is merged with offline receipts and replaces
        /// only its own receipts in the Receipt cache, so older receipts that the server does not
        /// return again stay cached.
        /// </summary>
        public async Task<Result<List<ReceiptAttachment>>> SyncReceiptsFromLastDate(DateTime lastSyncDate,
            bool getCached = false)
        {
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    // getCached returns the whole stored Receipts list without calling the
                    // service, not a delta.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached =
                            await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                                CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
                        if (cached != null)
                            return new Result<List<ReceiptAttachment>>(true, true, cached,
                                "Retrieved cached List", FailureType.Default, null);

                        if (!serverOffline.IsOnline)
                            return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServerOfflineException, null,
                                serverOffline.Message);
                    }

                    var currentUser = await GetCurrentLoggedInUser(true);
                    // lastSyncDate goes to the service unchanged. The response is merged with the
                    // OfflineReceipts queue, and a null mapping is replaced by the stored Receipts
                    // list.
                    var serviceResponse = await _expenseServiceClient.SyncReceiptsFromLastDate(currentUser.SessionUid, lastSyncDate);
                    var result = ExpenseMapper.ReceiptAttachmentListToSuccess(serviceResponse);
                    result.Data = await getOfflineReceipts(result.Data);
                    // A missing Receipts entry starts as an empty list, so the filter below always
                    // has a list to work on.
                    var cachedReceipts =
                        await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                            CacheStorageType.Local, CacheStorageKeyType.Receipts, null) ?? new List<ReceiptAttachment>();
                    // A cached receipt is kept only if no fetched receipt shares its Id and none
                    // with a non-empty OfflineSyncGuid shares that Guid; the fetched ones are then
                    // appended. Example: cached A(Id 1) and B(Id 2, guid g), fetched A'(Id 1) and
                    // C(Id 5, guid g). A goes by Id and B by Guid, leaving [A', C]. Two receipts
                    // that both have Id 0 also count as matching.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.Receipts,
                        CacheStoreExpiryTimeType.OneDay, cachedReceipts.Where(x => result.Data.All(y => y.Id != x.Id
                            && (y.OfflineSyncGuid == Guid.Empty || y.OfflineSyncGuid != x.OfflineSyncGuid))).Concat(result.Data).ToList());
                    // The returned Data is the merged delta only, not the larger list just written
                    // to the cache.
                    return result;
                }
                catch (OAuthException ex)
                {
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    var timeoutCache =
                        await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                            CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
                    // A timeout returns the entire stored Receipts list, not a delta, as success.
                    if (timeoutCache != null)
                        return new Result<List<ReceiptAttachment>>(true, true, timeoutCache,
                            "Service call timed out, retrieved cached data", FailureType.Default, null);
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            var offlineCache =
                await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                    CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
            // When the device is offline the full stored list answers the delta request, whatever
            // lastSyncDate was.
            if (offlineCache != null)
                return new Result<List<ReceiptAttachment>>(true, true, offlineCache,
                    "Retrieved cached form of payment", FailureType.Default, null);

            return ExpenseMapper.ReceiptAttachmentListToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Deletes receipts on the server only. Neither Receipts nor OfflineReceipts is changed, so
        /// local lists stay as they were unless the caller clears them, for example through
        /// RemoveOfflineReceipt.
        /// </summary>
        public async Task<ResultBase> DeleteManyReceipts(List<ReceiptAttachment> deleteReceipts)
        {
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return BaseMapper.GenericIntResultToFailure(FailureType.ServerOfflineException, null,
                            serverOffline.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);

                    // Only Id, Guid and TypeId are copied into the service model. A null list
                    // throws in Select and is returned as FailureType.Exception.
                    var receipts = deleteReceipts
                        .Select(d => new ValdaDor.Mobile.Services.Models.Expense.Receipt.ReceiptAttachment
                        {
                            Id = d.Id,
                            Guid = d.Guid,
                            TypeId = d.TypeId
                        }).ToList();
                    await _expenseServiceClient.DeleteManyReceipts(currentUser.SessionUid, receipts);

                    var result = BaseMapper.GenericResultToSuccess("");
                    return result;
                }
                catch (OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // When the device is offline the delete fails, because there is no queue for server
            // deletions.
            return BaseMapper.GenericIntResultToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Receipts the server never stored, recognised by an empty Guid or an Id of zero or less,
        /// are removed only from the local lists. That succeeds even when the device is offline.
        /// All other receipts need both device and server online.
        /// </summary>
        public async Task<ResultBase> DeleteReceiptById(ReceiptAttachment receipt)
        {
            // This check comes before IsDeviceOnline so that a purely local receipt can be deleted
            // without a connection. A null receipt throws here, outside any try block.
            if (receipt.Guid == Guid.Empty || receipt.Id <= 0)
            {
                // RemoveOfflineReceipt returns a failure for an empty OfflineSyncGuid. That result
                // is not inspected, so this method reports success either way.
                await  RemoveOfflineReceipt(receipt.OfflineSyncGuid);
                return BaseMapper.GenericResultToSuccess("");
            }
            
            
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return BaseMapper.GenericIntResultToFailure(FailureType.ServerOfflineException, null,
                            serverOffline.Message);

                    if (receipt.Guid == Guid.Empty || receipt.Id <= 0)
                    {
                        await  RemoveOfflineReceipt(receipt.OfflineSyncGuid);
                    }
                    else
                    {
                        var currentUser = await GetCurrentLoggedInUser(true);
                        // The server delete takes ReceiptId, not Id. Afterwards the local copy is
                        // dropped from both caches by OfflineSyncGuid, so the queue cannot merge
                        // it back into later receipt lists.
                        await _expenseServiceClient.DeleteReceiptById(currentUser.SessionUid, receipt.ReceiptId);
                        await RemoveOfflineReceipt(receipt.OfflineSyncGuid);
                    }
                    var result = BaseMapper.GenericResultToSuccess("");
                    return result;
                }
                catch (OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            return BaseMapper.GenericIntResultToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Deletes one item of a cart on the server and passes reAddToReceipts through unchanged.
        /// No cache entry changes, so the ExpenseDetail entry for cartId and the Receipts list keep
        /// their contents until the next fetch.
        /// </summary>
        public async Task<ResultBase> DeleteCartItem(int cartId, int itemNumber, bool reAddToReceipts)
        {
            if (IsDeviceOnline())
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return BaseMapper.GenericIntResultToFailure(FailureType.ServerOfflineException, null,
                            serverOffline.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);

                    // itemNumber is an int here, while GetClaimDetail takes a short, and the value
                    // goes to the client without conversion.
                    await _expenseServiceClient.DeleteCartItem(currentUser.SessionUid, cartId, itemNumber, reAddToReceipts);

                    var result = BaseMapper.GenericResultToSuccess("");
                    return result;
                }
                catch (OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(FailureType.OAuthAuthorizationException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServerException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceClientException,
                        ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.ServiceTimeoutException,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(FailureType.Exception,
                        ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }

            // When the device is offline the call fails with no queued retry.
            return BaseMapper.GenericIntResultToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
        /// <summary>
        /// Public removal by OfflineSyncGuid from both local lists, OfflineReceipts and Receipts;
        /// DeleteReceiptById uses it. An empty Guid is refused before any cache access, because as
        /// a filter value it would match every receipt that never received a Guid.
        /// </summary>
        public async Task<ResultBase> RemoveOfflineReceipt(Guid localReceiptGuid)
        {
            if (localReceiptGuid == Guid.Empty)
                return BaseMapper.GenericResultToFailure(FailureType.Exception, null,
                    "Guid is empty");

            var cached =
                await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                    CacheStorageType.Local, CacheStorageKeyType.OfflineReceipts, null) ?? new List<ReceiptAttachment>();

            // Both lists are rewritten even when nothing matched. A missing list is written back
            // empty, so after this call both keys hold a list.
            cached = cached.Where(x => x.OfflineSyncGuid != localReceiptGuid).ToList();
            await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.OfflineReceipts,
                CacheStoreExpiryTimeType.Default, cached);


            var online =
                await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                    CacheStorageType.Local, CacheStorageKeyType.Receipts, null) ?? new List<ReceiptAttachment>();

            online = online.Where(x => x.OfflineSyncGuid != localReceiptGuid)
                .ToList();
            // Receipts is written back here with the Default expiry type, while the fetch methods
            // store it with OneDay.
            await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.Receipts,
                CacheStoreExpiryTimeType.Default, online);

            return BaseMapper.GenericResultToSuccess("Removed receipt from slips");
        }

        /// <summary>
        /// Merges a server receipt list with the OfflineReceipts queue. With no argument it treats
        /// the stored Receipts list as the server side. It never returns null, and when one side is
        /// empty the other side's list object is returned as it is.
        /// </summary>
        private async Task<List<ReceiptAttachment>> getOfflineReceipts(List<ReceiptAttachment> serviceList = null)
        {
            if (serviceList == null)
            {
                var receiptCached =
                    await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                        CacheStorageType.Local, CacheStorageKeyType.Receipts, null);
                serviceList = receiptCached ?? new List<ReceiptAttachment>();
            }

            var offlineCached =
                await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                    CacheStorageType.Local, CacheStorageKeyType.OfflineReceipts, null) ??
                new List<ReceiptAttachment>();
            // Example: server [] with queue [] returns the empty server list; server [A] with
            // queue [] returns [A]; server [] with queue [Q] returns [Q] unmerged.
            if (serviceList.Count == 0 && offlineCached.Count == 0) return serviceList;

            if (serviceList.Count > 0 && offlineCached.Count == 0)
                return serviceList;

            if (serviceList.Count == 0 && offlineCached.Count > 0)
                return offlineCached;

            // both have data, so we need to combine both
            var returnList = new List<ReceiptAttachment>();
            // Merge of server and offline lists when both are non-empty. The inner loop runs once
            // per server receipt, so an offline receipt with no ReceiptId is met again on each
            // outer pass. The first pass adds it, and a later pass removes it from the
            // OfflineReceipt cache only once the server list holds it, matched by OfflineSyncGuid.
            // Example: with 3 server receipts and 1 unsynced local one, the local one is added on
            // pass 1 and stays queued until a sync makes the server return it.
            foreach (var sRec in serviceList)
            {
                // An offline receipt that has a ReceiptId is added only when it matches the
                // current server receipt and has UpdatedOffline set. Any other queued receipt with
                // an id is left out of the result.
                foreach (var cRec in offlineCached)
                {
                    if (cRec.ReceiptId < 1)
                    {
                        // no receipt id
                        if (!returnList.Any(x =>
                            x.OfflineSyncGuid == cRec.OfflineSyncGuid)) returnList.Add(cRec);
                        else if (serviceList.Any(x => x.OfflineSyncGuid == cRec.OfflineSyncGuid))
                        {
                            // we should have a record in there now, and everything is probably fine, delete the cache
                            await removeOfflineReceipt(new List<ReceiptAttachment>(){cRec});
                        }
                    }
                    else if (cRec.ReceiptId == sRec.ReceiptId && cRec.UpdatedOffline)
                    {
                        // An edited offline copy of a known receipt is marked RequiresSync, even
                        // if the server copy is kept. The newer of the two by LastModified is
                        // added, and a tie keeps the server copy. Example: offline edited at 10:05
                        // against server at 10:00 keeps the offline copy.
                        cRec.SyncStatus = SyncStatusType.RequiresSync;
                        returnList.Add(cRec.LastModified > sRec.LastModified ? cRec : sRec);
                    }
                }

                // A server receipt is added unless the list already holds an entry with its
                // OfflineSyncGuid. That is how an offline copy chosen above takes the place of its
                // server twin when both share that Guid.
                if (!returnList.Any(x => x.OfflineSyncGuid == sRec.OfflineSyncGuid)) returnList.Add(sRec);
            }

            return returnList;
        }

        /// <summary>
        /// Inserts or replaces receipts in the OfflineReceipts queue by OfflineSyncGuid. A receipt
        /// without one gets a new Guid, so its first save always appends and a later save of the
        /// same object replaces its entry. Each saved receipt is also flagged UpdatedOffline and
        /// RequiresSync on the caller's own object.
        /// </summary>
        private async Task saveOfflineReceipts(List<ReceiptAttachment> receipts)
        {
            var cached =
                await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                    CacheStorageType.Local, CacheStorageKeyType.OfflineReceipts, null) ?? new List<ReceiptAttachment>();

            foreach (var receipt in receipts)
            {
                if (receipt.OfflineSyncGuid == Guid.Empty)
                    receipt.OfflineSyncGuid = Guid.NewGuid();

                receipt.UpdatedOffline = true;
                receipt.SyncStatus = SyncStatusType.RequiresSync;

                // Example: queue [g1] and receipts carrying g1 and an empty Guid. The first
                // replaces entry g1, and the second is appended under a fresh Guid, giving two
                // entries.
                var index = cached.FindIndex(ind => ind.OfflineSyncGuid == receipt.OfflineSyncGuid);
                if (index > -1) cached[index] = receipt;
                else cached.Add(receipt);
            }

            // The queue is written once after the loop, with the Default expiry type, so the whole
            // batch is stored in one insert.
            await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.OfflineReceipts,
                CacheStoreExpiryTimeType.Default, cached);
        }

        /// <summary>
        /// Drops from the OfflineReceipts queue every entry whose OfflineSyncGuid equals that of
        /// any receipt passed in; Receipts is not changed. Example: queue [g1, g2, g3] and receipts
        /// [g2] leave [g1, g3]. An empty receipts list leaves the queue as it was but still
        /// rewrites it.
        /// </summary>
        private async Task removeOfflineReceipt(List<ReceiptAttachment> receipts)
        {
            var cached =
                await CacheManager.GetStoredObject<List<ReceiptAttachment>>(
                    CacheStorageType.Local, CacheStorageKeyType.OfflineReceipts,
                    null) ?? new List<ReceiptAttachment>();

            cached = cached.Where(x => receipts.All(y => y.OfflineSyncGuid != x.OfflineSyncGuid)).ToList();

            await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.OfflineReceipts,
                CacheStoreExpiryTimeType.Default, cached);
        }
    }
}
