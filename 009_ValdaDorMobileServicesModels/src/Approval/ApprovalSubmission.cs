/*
 * Approval submission payload: the selected flow types and a note for the approver. FlowTypes
 * starts as an empty list.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Approval.Flow;

namespace ValdaDor.Mobile.Services.Models.Approval
{
    public class ApprovalSubmission
    {
        public List<FlowType> FlowTypes { get; set; } = new List<FlowType>();
        public string NotesToApprover { get; set; }
    }
}
