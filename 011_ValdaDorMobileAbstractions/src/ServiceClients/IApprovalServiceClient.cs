/*
 * Declares the approval REST calls. All of them except GetApprovals take the session Guid first.
 * GetApprovals instead takes an auth token string and the ApprovalListRequestModel and
 * ApprovalListResponseModel types.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Approvals_Trips;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Approvals_Trips;
using ValdaDor.Mobile.Services.Models.Approval;
using ValdaDor.Mobile.Services.Models.Approval.Flow;
using ValdaDor.Mobile.Services.Models.Approval.Search;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for approval submission, approval flows, approver searches and the approval list.
    /// </summary>
    public interface IApprovalServiceClient
    {
        /// <summary>
        /// Returns a bare Task, so completion is the only outcome the signature gives. The trip is
        /// named by a string reference, not a cart id.
        /// </summary>
        Task SubmitForApproval(Guid sessionUid, string tripReference, ApprovalSubmission request);
        Task<List<FlowTypeCompanyUser>> GetExpenseFlowsByCompanyAndBusinessUnit(Guid sessionUid, int companyId, int businessUnit);
        Task<List<FlowTypeCompanyUser>> GetTravelFlowsByCompanyAndBusinessUnit(Guid sessionUid, int companyId, int businessUnit);
        /// <summary>
        /// Approvers are found either for a whole cart by its cart id or, in the next method, for a
        /// list of Services Shared cost centres. Both are scoped by company and business unit and
        /// narrowed by filter text.
        /// </summary>
        Task<List<Approver>> SearchApproversForCart(Guid sessionUid, int companyId, int businessUnitId, int cartId, string filter);
        Task<List<Approver>> SearchApproversForCartCostCenters(Guid sessionUid, int companyId, int businessUnitId, List<ValdaDor.Mobile.Services.Models.Shared.CostCenter> costCenters, string filter);
        Task<List<ApprovalListResponseModel>> GetApprovals(string authToken, ApprovalListRequestModel request);
    }
}
