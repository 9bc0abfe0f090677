/*
 * Carries the identifiers passed along when navigating to an approval, with -1 and empty strings
 * as unset values; the expense variant adds a cart and permissions fixed at construction.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Navigation
{
    public class ApprovalDetails
    {
        public string Reference { get; set; } = "";
        public int CartId { get; set; } = -1;
        public string CartName { get; set; } = "";
        public int CompanyId { get; set; } = -1;
        public int BusinessUnit { get; set; } = -1;
    }

    public class ExpenseApprovalDetails : ApprovalDetails
    {
        /// <summary>
        /// Stores both arguments as given, with no null check.
        /// </summary>
        public ExpenseApprovalDetails(ExpenseCart cart, ExpensePermissions permissions)
        {
            Cart = cart;
            Permissions = permissions;
        }

        public ExpenseCart Cart { get; }
        public ExpensePermissions Permissions { get; }
    }
}
