/*
 * Fixes ValidatableObject to an ApprovalFlow value and adds no members of its own.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects
{
    public class ApprovalFlowTypeValidatableObject : ValidatableObject<ApprovalFlow>
    {
    }
}
