/*
 * Feature switches for expenses: claims, card reconciliation, the late and no-receipt claim flows,
 * and how many days late a claim may be.
 */
namespace ValdaDor.Mobile.Services.Models.Permissions
{
    public class ExpensePermissions
    {
        public bool IsExpenseClaimsEnabled { get; set; }
        public bool IsCreditCardReconEnabled { get; set; }
        public bool IsLateClaimFlowEnabled { get; set; }
        public bool IsNoReceiptFlowEnabled { get; set; }
        public int LateClaimAmountOfDaysAllowed { get; set; }
    }
}
