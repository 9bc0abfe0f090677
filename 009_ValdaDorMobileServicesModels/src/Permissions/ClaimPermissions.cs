/*
 * Flags for what the user may do with claims. They cover access to finance, funds returned, open,
 * close, reports, receipt reports, expense reports and the audit log, and whether finance and
 * funds returned can be updated. Other flags say which payment modes (automatic, manual, batch)
 * are enabled and whether the corporate card, subsistence allowance and add-advance options are
 * shown.
 */
namespace ValdaDor.Mobile.Services.Models.Permissions
{
    public class ClaimPermissions
    {
        public bool HasFinanceAccess { get; set; }
        public bool HasFundsReturnedAccess { get; set; }
        public bool HasCloseAccess { get; set; }
        public bool HasOpenAccess { get; set; }
        public bool HasReportsAccess { get; set; }
        public bool HasReceiptReportAccess { get; set; }
        public bool HasExpenseReport { get; set; }
        public bool HasFundsReturnedUpdateAccess { get; set; }
        public bool HasFinanceUpdateAccess { get; set; }
        public bool HasAuditLogAccess { get; set; }
        public bool IsAutoPaymentsEnabled { get; set; }
        public bool IsManualPaymentsEnabled { get; set; }
        public bool IsBatchPaymentsEnabled { get; set; }
        public bool ShowCorporateCard { get; set; }
        public bool ShowSubsistenceAllowance { get; set; }
        public bool ShowAddAdvance { get; set; }
    }
}
