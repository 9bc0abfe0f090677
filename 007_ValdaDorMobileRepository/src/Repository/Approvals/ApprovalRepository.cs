/*
 * Wraps the approval service client for the mobile app's approval screens, turning each call into
 * a success or failure result instead of letting exceptions escape. Every public method follows
 * the same path: it checks device connectivity, then the server configuration, then looks up the
 * current user and calls the service with that user's credentials. The service response is mapped
 * into platform models. Each exception type is mapped to a matching failure type and localized
 * message. Only the approval list uses the local cache from the base class: it reads it when
 * asked, when the server is offline, on a timeout or when the device is offline, and it refreshes
 * it after each successful fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.ContextModels.Approvals;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Services.Models.Approval;
using ValdaDor.Mobile.Services.Models.Approval.Flow;
using ValdaDor.Shared.ServiceClient.Exceptions;
using FlowType = ValdaDor.Mobile.Services.Models.Approval.Flow.FlowType;

namespace ValdaDor.Mobile.Repository.Repository.Approvals
{
    /// <summary>
    /// Each method returns its own mapper's failure shape, so callers can always read a result and
    /// never need to catch service exceptions themselves.
    /// </summary>
    public class ApprovalRepository : RepositoryBase, IApprovalRepository
    {
        /// <summary>
        /// Client used for every remote call here; the cache manager passed to the constructor is
        /// held by the base class instead.
        /// </summary>
        private readonly IApprovalServiceClient _approvalServiceClient;

        /// <summary>
        /// The cache manager goes to the base class, which exposes it as CacheManager; only
        /// GetApprovals reads from or writes to it.
        /// </summary>
        public ApprovalRepository(ICacheManager cacheManager, IApprovalServiceClient approvalServiceClient) : base(cacheManager)
        {
            _approvalServiceClient = approvalServiceClient;
        }

        /// <summary>
        /// Sends the chosen approvers and the notes for a trip, returning a generic success with an
        /// empty message or a failure carrying a failure type and localized text.
        /// </summary>
        public async Task<ResultBase> SubmitForApproval(SubmitApprovalContext context)
        {
            // When the device is offline nothing is attempted, and the method falls through to the
            // Offline failure at the end.
            if (IsDeviceOnline())
            {
                try
                {
                    // The server configuration is checked before the user lookup, so a server
                    // marked offline returns its own message without any further service call.
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);

                    var currentUser = await GetCurrentLoggedInUser(true);
                    // Every showing required flow is sent. Optional flows are sent only when they
                    // are showing and an approver was chosen. Each flow's value is the selected
                    // user's id as a string.
                    var flows = context.RequiredFlows.Where(f => f.Value.IsShowing).Select(x => new FlowType { Id = x.Value.Id, Value = x.Value.SelectedUser.Id.ToString() }).Concat(context.OptionalFlows.Where(f => f.Value.IsShowing && f.Value.SelectedUser != null).Select(x => new FlowType { Id = x.Value.Id, Value = x.Value.SelectedUser.Id.ToString() })).ToList();

                    // With no trip reference the service is not called, yet the method still goes
                    // on to return success.
                    if (context.TripReference != null)
                        await _approvalServiceClient.SubmitForApproval(currentUser.SessionUid, context.TripReference, new ApprovalSubmission
                        {
                            NotesToApprover = context.NotesToApprover.Value,
                            FlowTypes = flows
                        });

                    // Reached only when the submit call returned without throwing, or when it was
                    // skipped for a missing trip reference.
                    var result = BaseMapper.GenericResultToSuccess("");
                    return result;
                }
                catch (OAuthException o)
                {
                    // Authorization failures are returned without being logged, unlike every other
                    // catch below.
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, o, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException c)
                {
                    LogServiceClientException(c);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, c, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException s)
                {
                    LogServiceClientException(s);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, s, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException se)
                {
                    LogServiceClientException(se);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, se, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException so)
                {
                    LogServiceClientException(so);
                    // Uses the exception's own message rather than a localized key, so
                    // server-supplied text reaches the user unchanged.
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, so, so.Message);
                }
                catch (ServiceTimeoutException to)
                {
                    LogServiceClientException(to);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, to, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // Also catches errors raised while the flow list is built; for example, a
                    // showing required flow with no selected user fails on SelectedUser.Id and
                    // ends up here as an Exception failure. This clause must stay last, since C#
                    // rejects a more specific catch placed after one for Exception.
                    LogServiceClientException(ex);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Reached only when the device is offline, because every path inside the online branch
            // returns.
            return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Loads the expense approval flows for a company and business unit and maps them into
        /// ApprovalFlow models; the travel variant below has the same shape and calls a different
        /// service method.
        /// </summary>
        public async Task<Result<List<ApprovalFlow>>> GetExpenseFlowsByCompanyAndBusinessUnit(int companyId, int businessUnit)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        if (!serverOffline.IsOnline)
                            return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);

                    // The user is fetched before the ids are defaulted, because a missing id is
                    // filled in from the user's company.
                    var currentUser = await GetCurrentLoggedInUser(true);
                    // Zero or negative ids mean "not given": with a user whose company id is 12,
                    // arguments (0, 5) become (12, 5), and (0, 0) become (12, 12).
                    if (companyId <= 0)
                        companyId = currentUser.Company.Id;
                    // The business unit falls back to the company id, not to a separate business
                    // unit value.
                    if (businessUnit <= 0)
                        businessUnit = currentUser.Company.Id;
                    // The session uid, not the access token, authorizes this call, as it does in
                    // every method here except GetApprovals.
                    var serviceResponse = await _approvalServiceClient.GetExpenseFlowsByCompanyAndBusinessUnit(currentUser.SessionUid, companyId, businessUnit);

                    var result = ApprovalsMapper.FlowTypeCompanyUserToSuccess(serviceResponse);
                    return result;
                }
                catch (OAuthException o)
                {
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, o, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException c)
                {
                    LogServiceClientException(c);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, c, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException s)
                {
                    LogServiceClientException(s);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, s, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException se)
                {
                    LogServiceClientException(se);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, se, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException so)
                {
                    LogServiceClientException(so);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, so, so.Message);
                }
                catch (ServiceTimeoutException to)
                {
                    LogServiceClientException(to);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, to, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline devices get no cached flows; this method has no cache fallback.
            return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Same steps as the expense flow lookup, including the id defaults, but it asks the
        /// service for travel flows.
        /// </summary>
        public async Task<Result<List<ApprovalFlow>>> GetTravelFlowsByCompanyAndBusinessUnit(int companyId, int businessUnit)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        if (!serverOffline.IsOnline)
                            return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);

                    // As with expense flows, an id of zero or less is replaced by the current
                    // user's company id for both arguments.
                    var currentUser = await GetCurrentLoggedInUser(true);
                    if (companyId <= 0)
                        companyId = currentUser.Company.Id;
                    if (businessUnit <= 0)
                        businessUnit = currentUser.Company.Id;
                    var serviceResponse = await _approvalServiceClient.GetTravelFlowsByCompanyAndBusinessUnit(currentUser.SessionUid, companyId, businessUnit);

                    var result = ApprovalsMapper.FlowTypeCompanyUserToSuccess(serviceResponse);
                    return result;
                }
                catch (OAuthException o)
                {
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, o, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException c)
                {
                    LogServiceClientException(c);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, c, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException s)
                {
                    LogServiceClientException(s);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, s, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException se)
                {
                    LogServiceClientException(se);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, se, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException so)
                {
                    LogServiceClientException(so);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, so, so.Message);
                }
                catch (ServiceTimeoutException to)
                {
                    LogServiceClientException(to);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, to, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // No cache is consulted here either, so an offline device always gets the Offline
            // failure.
            return ApprovalsMapper.FlowTypeCompanyUserToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Searches approvers matching a filter, either for an existing cart or, when there is no
        /// cart yet, for a set of cost center allocations.
        /// </summary>
        public async Task<Result<List<Approver>>> SearchApproversForCart(int companyId, int businessUnitId, int cartId, List<Platform.Models.DataModels.Shared.CostCenterAllocation> costCenters, string filter)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        if (!serverOffline.IsOnline)
                            return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);

                    // Unlike the flow lookups, companyId and businessUnitId are passed on as given
                    // and are never defaulted from the user.
                    var currentUser = await GetCurrentLoggedInUser(true);
                    List<Services.Models.Approval.Search.Approver> serviceResponse;
                    // A positive cart id selects the cart-based search, and costCenters is then
                    // ignored; zero or a negative id selects the cost center search.
                    if (cartId > 0)
                    {
                        serviceResponse = await _approvalServiceClient.SearchApproversForCart(currentUser.SessionUid, companyId, businessUnitId, cartId, filter);
                    }
                    else
                    {
                        // Each allocation's Id, Code, Name and Note is copied into the service's
                        // cost center shape. A null costCenters list makes Select throw, which the
                        // generic catch turns into an Exception failure.
                        serviceResponse = await _approvalServiceClient.SearchApproversForCartCostCenters(currentUser.SessionUid, companyId, businessUnitId, costCenters.Select(x => new Services.Models.Shared.CostCenter
                        {
                            Id = x.Id,
                            Code = x.Code,
                            Name = x.Name,
                            Note = x.Note
                        }).ToList(), filter);
                    }


                    // The mapper receives whichever of the two responses was fetched; both have
                    // the same approver list type.
                    var result = ApprovalsMapper.ApproverSearchToSuccess(serviceResponse);
                    return result;
                }
                catch (OAuthException o)
                {
                    return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, o, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException c)
                {
                    LogServiceClientException(c);
                    return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, c, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException s)
                {
                    LogServiceClientException(s);
                    return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, s, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException se)
                {
                    LogServiceClientException(se);
                    return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, se, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException so)
                {
                    LogServiceClientException(so);
                    return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, so, so.Message);
                }
                catch (ServiceTimeoutException to)
                {
                    LogServiceClientException(to);
                    return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, to, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            return ApprovalsMapper.ApproverSearchToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Returns the user's approval groups, preferring a fresh fetch but falling back to the
        /// local cache. With getCached true, a cached copy is returned if one exists; otherwise it
        /// fetches as usual.
        /// </summary>
        public async Task<Result<ApprovalGroups>> GetApprovals(bool getCached = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // A cache read happens either when the caller asks for it or when the server
                    // is offline. If getCached is true, the cache is empty and the server is
                    // online, the method carries on to a live fetch.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        // The list is kept under one local key with no user or company part, so
                        // whatever list was last stored is returned.
                        var cached = await CacheManager.GetStoredObject<ApprovalGroups>(Platform.Models.DataModels.Cache.CacheStorageType.Local, Platform.Models.DataModels.Cache.CacheStorageKeyType.ApprovalList);
                        // A cache hit comes back as a success result built from the stored groups
                        // with a fixed message, whatever the server state.
                        if (cached != null)
                            return new Result<ApprovalGroups>(true, true, cached, "Retrieved cached Trip Approvals list");
                        else if (!serverOffline.IsOnline)
                            return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    }

                    // Runs only when the cache was not requested, or was empty while the server is
                    // online.
                    var currentUser = await GetCurrentLoggedInUser(true);
                    // This call authorizes with the user's access token, not the session uid the
                    // other methods use, and asks for every trip of the user's company and user
                    // id.
                    var serviceResponse = await _approvalServiceClient.GetApprovals(currentUser.AccessToken.Token, new Models.Old.Models.Outbound.Approvals_Trips.ApprovalListRequestModel { CompanyID = currentUser.Company.Id, AllTrips = true, UserID = currentUser.User.Id });
                    var result = ApprovalsMapper.ApprovalListResponseModelListToSuccess(serviceResponse);


                    // A mapped result without data is returned before the cache write, so an empty
                    // response never overwrites a stored list.
                    if (result.Data == null)
                    {
                        return result;
                    }

                    // Each successful fetch replaces the cached list and sets a one-month expiry,
                    // giving the fallbacks above and below their data.
                    await CacheManager.InsertObject(Platform.Models.DataModels.Cache.CacheStorageType.Local, Platform.Models.DataModels.Cache.CacheStorageKeyType.ApprovalList, Platform.Models.DataModels.Cache.CacheStoreExpiryTimeType.OneMonth, result.Data);
                    return result;
                }
                catch (OAuthException o)
                {
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, o, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException c)
                {
                    LogServiceClientException(c);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, c, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException s)
                {
                    LogServiceClientException(s);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, s, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException se)
                {
                    LogServiceClientException(se);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, se, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException so)
                {
                    LogServiceClientException(so);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, so, so.Message);
                }
                catch (ServiceTimeoutException to)
                {
                    // A timeout first tries the cached list; the timeout is logged and reported
                    // only when nothing is cached.
                    var timeoutCache = await CacheManager.GetStoredObject<ApprovalGroups>(Platform.Models.DataModels.Cache.CacheStorageType.Local, Platform.Models.DataModels.Cache.CacheStorageKeyType.ApprovalList);
                    if (timeoutCache != null)
                        return new Result<ApprovalGroups>(true, true, timeoutCache, "Retrieved cached Trip Approvals list");
                    LogServiceClientException(to);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, to, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else
            {
                // On an offline device the cache is the only source; with no cached list,
                // execution reaches the Offline failure below.
                var offlineCache = await CacheManager.GetStoredObject<ApprovalGroups>(Platform.Models.DataModels.Cache.CacheStorageType.Local, Platform.Models.DataModels.Cache.CacheStorageKeyType.ApprovalList);
                if (offlineCache != null)
                    return new Result<ApprovalGroups>(true, true, offlineCache, "Retrieved cached Trip Approvals list");
            }

            // Only the offline branch without a cached list gets here, because every online path
            // returns inside the try block or a catch.
            return ApprovalsMapper.ApprovalListResponseModelListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
