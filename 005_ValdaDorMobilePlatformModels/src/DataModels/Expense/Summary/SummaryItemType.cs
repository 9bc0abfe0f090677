/*
 * Expense summary filters with fixed values 0 to 6; All is zero and therefore the default.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary
{
    public enum SummaryItemType
    {
        All                     = 0,
        OpenExpenseAllowance    = 1,
        OpenForexAdvance        = 2,
        Approval                = 3,
        Rejected                = 4,
        Finance                 = 5,
        Reimbursed              = 6
    }
}
