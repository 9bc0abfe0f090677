/*
 * REST client for the approval workflow: submits a trip for approval, reads expense and travel
 * approval flows, searches approvers for a cart or its cost centers, and lists approvals. Every
 * method builds its own ClientServiceOptions and a fresh RestServiceClient that is disposed when
 * the call ends, so no connection state is shared between calls. All but GetApprovals target
 * ValdaDorDomain and identify the caller with a Travel-UID header carrying the session GUID.
 * Request bodies are serialized and responses deserialized with Newtonsoft.Json, and any failure
 * is routed through CreateRequiredException before being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Approval;
using ValdaDor.Mobile.Services.Models.Approval.Flow;
using ValdaDor.Mobile.Services.Models.Approval.Search;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using static ValdaDor.Mobile.Platform.Models.RestClient.RestServiceFactory;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Approvals_Trips;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Approvals_Trips;
using Newtonsoft.Json;
 

namespace ValdaDor.Mobile.Services.ServiceClient.Approvals
{
    /// <summary>
    /// Holds no fields of its own; the domains, HTTP handler and logging flag all come from the
    /// configuration passed to the base class.
    /// </summary>
    public class ApprovalServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IApprovalServiceClient
    {
        public ApprovalServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {

        }



        /// <summary>
        /// Sends the submission as a JSON body with PUT to a path built from the trip reference;
        /// the response body is not read, so the task only signals completion or failure.
        /// </summary>
        public async Task SubmitForApproval(Guid sessionUid, string tripReference, ApprovalSubmission request)
        {
            try
            {
                // The session GUID is sent as a header on every request; changing this block in
                // one method leaves the other methods unchanged, since each builds its own copy.
                var restClientInfo = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                       new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = HttpHandler(),
                    EnableLogging = EnableConsoleLogging
                };

                // The using block disposes the client on both success and exception, before the
                // catch below runs.
                using (var restClient = new RestServiceClient(restClientInfo))
                {
                    // A null request serializes to the JSON literal null, so it is still sent as a
                    // body rather than omitted.
                    var payload = new RestServiceClient.StringPayload(
                        JsonConvert.SerializeObject(request),
                        "application/json",
                        System.Text.Encoding.UTF8);

                    await restClient.SendRequestAsync(ApprovalServiceConstants.SubmitForApproval(tripReference), RestServiceClient.RequestMethod.Put, payload);
                }
            }
            catch (Exception e)
            {
                // Every exception, including one from serialization, is passed to
                // CreateRequiredException and whatever it returns is thrown in its place.
                throw CreateRequiredException(e);
            }
        }
        /// <summary>
        /// Reads the expense approval flows for a company and business unit with a GET request; no
        /// body is sent.
        /// </summary>
        public async Task<List<FlowTypeCompanyUser>> GetExpenseFlowsByCompanyAndBusinessUnit(Guid sessionUid, int companyId, int businessUnit)
        {
            try
            {
                var restClientInfo = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                       new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = HttpHandler(),
                    EnableLogging = EnableConsoleLogging
                };
                using (var restClient = new RestServiceClient(restClientInfo))
                {
                    var rawResult = await restClient.SendRequestAsync(ApprovalServiceConstants.GetExpenseFlowsByCompanyAndBusinessUnit(companyId,businessUnit),
                                            RestServiceClient.RequestMethod.Get);
                    // A JSON null response body deserializes to a null list, not an empty one, so
                    // callers must handle null.
                    var data = JsonConvert.DeserializeObject<List<FlowTypeCompanyUser>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
        /// <summary>
        /// Same shape as the expense flow lookup, differing only in the path built by
        /// GetTravelFlowsByCompanyAndBusinessUnit.
        /// </summary>
        public async Task<List<FlowTypeCompanyUser>> GetTravelFlowsByCompanyAndBusinessUnit(Guid sessionUid, int companyId, int businessUnit)
        {
            try
            {
                var restClientInfo = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                       new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = HttpHandler(),
                    EnableLogging = EnableConsoleLogging
                };
                using (var restClient = new RestServiceClient(restClientInfo))
                {
                    var rawResult = await restClient.SendRequestAsync(ApprovalServiceConstants.GetTravelFlowsByCompanyAndBusinessUnit(companyId, businessUnit),
                                            RestServiceClient.RequestMethod.Get);
                    var data = JsonConvert.DeserializeObject<List<FlowTypeCompanyUser>>(rawResult);
                    // A malformed body makes DeserializeObject throw, which reaches the catch
                    // below like a transport error.
                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
        /// <summary>
        /// Searches approvers for one cart; the company, business unit, cart id and filter text all
        /// go into the path built by the constants helper, and the request is a GET.
        /// </summary>
        public async Task<List<Approver>> SearchApproversForCart(Guid sessionUid, int companyId, int businessUnitId, int cartId, string filter)
        {
            try
            {
                var restClientInfo = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                       new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = HttpHandler(),
                    EnableLogging = EnableConsoleLogging
                };
                using (var restClient = new RestServiceClient(restClientInfo))
                {
                    var rawResult = await restClient.SendRequestAsync(ApprovalServiceConstants.SearchApproversForCart(companyId, businessUnitId, cartId, filter),
                                            RestServiceClient.RequestMethod.Get);
                    // As with the flow lookups, a JSON null body yields null rather than an empty
                    // list.
                    var data = JsonConvert.DeserializeObject<List<Approver>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
        /// <summary>
        /// Unlike the cart search, the cost centers cannot go into the path, so they are sent as a
        /// JSON body with POST while the filter stays in the path.
        /// </summary>
        public async Task<List<Approver>> SearchApproversForCartCostCenters(Guid sessionUid, int companyId, int businessUnitId, List<Models.Shared.CostCenter> costCenters, string filter)
        {
            try
            {
                var restClientInfo = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                       new Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = HttpHandler(),
                    EnableLogging = EnableConsoleLogging
                };
                using (var restClient = new RestServiceClient(restClientInfo))
                {
                    // An empty cost center list serializes to [] and a null list to null; both are
                    // sent as they are.
                    var payload = new RestServiceClient.StringPayload(
                      JsonConvert.SerializeObject(costCenters),
                      "application/json",
                      System.Text.Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(ApprovalServiceConstants.SearchApproversForCartCostCenters(companyId, businessUnitId, filter),
                                            RestServiceClient.RequestMethod.Post, payload);
                    // The response is read as a list of Approver, the same type the cart search
                    // returns.
                    var data = JsonConvert.DeserializeObject<List<Approver>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }


        /// <summary>
        /// This call targets the old mobile service domain with bearer auth. It does not use
        /// ValdaDorDomain or the session header, so swapping the base URL alone would break
        /// authentication.
        /// </summary>
        public async Task<List<ApprovalListResponseModel>> GetApprovals(string authToken, ApprovalListRequestModel request)
        {
            try
            {
                var restClientInfo = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.OldMobileServiceDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        BearerAuthToken = authToken
                    },
                    CustomClientHandler = HttpHandler(),
                    EnableLogging = EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(restClientInfo))
                {
                    var payload = new RestServiceClient.StringPayload(
                        JsonConvert.SerializeObject(request),
                        "application/json",
                        System.Text.Encoding.UTF8);

                    // The path is a literal relative to OldMobileServiceDomain rather than a value
                    // from the constants helper used by the other methods, and the request is a
                    // POST with the model as its JSON body.
                    var rawResult = await restClient.SendRequestAsync("Approval/Approval_Lst", RestServiceClient.RequestMethod.Post, payload);

                    // A JSON null body yields a null list here as well.
                    var tripData = JsonConvert.DeserializeObject<List<ApprovalListResponseModel>>(rawResult);

                    return tripData;
                }
            }
            catch (Exception e)
            {
                // Failures from the old service domain go through the same CreateRequiredException
                // path as the other calls.
                throw CreateRequiredException(e);
            }
        }
       
    }
}
