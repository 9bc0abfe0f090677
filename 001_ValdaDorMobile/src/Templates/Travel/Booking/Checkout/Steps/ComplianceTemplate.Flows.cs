namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    /// <summary>
    /// The views whose resources the approval flow loader of
    /// ComplianceTemplate.ApprovalFlowField.cs looks its keys up in: the approval flows list and the
    /// compliance step.
    /// </summary>
    public partial class ComplianceTemplate
    {
        private sealed partial class ApprovalFlowFieldTemplate
        {
            internal object[] parentValues;
        }
    }
}
