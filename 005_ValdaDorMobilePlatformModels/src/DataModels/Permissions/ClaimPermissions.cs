/*
 * Plain set of claim-related feature flags, all false by default. Unlike ExpensePermissions and
 * TravelPermissions it derives from nothing and raises no change notifications, so a view bound to
 * it will not refresh when a flag changes after binding.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Permissions
{
    public class ClaimPermissions
    {
        public bool HasFinanceAccess { get; set; } = false;
        public bool HasFundsReturnedAccess { get; set; } = false;
        public bool HasCloseAccess { get; set; } = false;
        public bool HasOpenAccess { get; set; } = false;
        public bool HasReportsAccess { get; set; } = false;
        public bool HasReceiptReportAccess { get; set; } = false;
        public bool HasExpenseReport { get; set; } = false;
        public bool HasFundsReturnedUpdateAccess { get; set; } = false;
        public bool HasFinanceUpdateAccess { get; set; } = false;
        public bool HasAuditLogAccess { get; set; } = false;
        public bool IsAutoPaymentsEnabled { get; set; } = false;
        public bool IsManualPaymentsEnabled { get; set; } = false;
        public bool IsBatchPaymentsEnabled { get; set; } = false;
        public bool ShowCorporateCard { get; set; } = false;
        public bool ShowSubsistenceAllowance { get; set; } = false;
        public bool ShowAddAdvance { get; set; } = false;
    }
}
