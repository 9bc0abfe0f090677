/*
 * Contract for approval data: submit a context for approval, load expense or travel flows by
 * company and business unit, search approvers for a cart, and read approval groups.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.ContextModels.Approvals;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Approval lists, approval flows, approver searches and submission for approval.
    /// </summary>
    public interface IApprovalRepository
    {
        Task<ResultBase> SubmitForApproval(SubmitApprovalContext context);
        Task<Result<List<ApprovalFlow>>> GetExpenseFlowsByCompanyAndBusinessUnit(int companyId, int businessUnit);
        Task<Result<List<ApprovalFlow>>> GetTravelFlowsByCompanyAndBusinessUnit(int companyId, int businessUnit);
        /// <summary>
        /// The search is narrowed by company, business unit, cart, the cart's cost center
        /// allocations and a filter string.
        /// </summary>
        Task<Result<List<Approver>>> SearchApproversForCart(int companyId, int businessUnitId, int cartId, List<ValdaDor.Mobile.Platform.Models.DataModels.Shared.CostCenterAllocation> costCenters, string filter);
        /// <summary>
        /// getCached is false by default, so a caller has to ask for the cached value.
        /// </summary>
        Task<Result<ApprovalGroups>> GetApprovals(bool getCached = false);
    }
}
