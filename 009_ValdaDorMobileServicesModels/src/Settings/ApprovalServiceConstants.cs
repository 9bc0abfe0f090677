/*
 * Builds relative request paths for the approval service, each starting with the fixed service
 * prefix. The methods only join or format strings and keep no state beyond that prefix.
 */
namespace ValdaDor.Mobile.Services.Models.Settings
{
    public static class ApprovalServiceConstants
    {
        private static readonly string _servicePath = "Approval2/api";

        public static string SubmitForApproval(string tripReference)
        {
            // tripReference is joined without escaping. A null value leaves the path ending at
            // "/Expense/".
            return _servicePath + "/Manage/Submit/Expense/" + tripReference;
        }

        #region Flows

        public static string GetExpenseFlowsByCompanyAndBusinessUnit(int companyId, int businessUnit)
        {
            return $"{_servicePath}/Flow/Company/Expense/Complete/{companyId}/{businessUnit}";
        }

        public static string GetTravelFlowsByCompanyAndBusinessUnit(int companyId, int businessUnit)
        {
            return $"{_servicePath}/Flow/Company/Travel/Complete/{companyId}/{businessUnit}";
        }

        #endregion Flows

        #region Search
        public static string SearchApproversForCart(int companyId, int businessUnit, int cartId, string filter)
        {
            // Uri.EscapeDataString turns the filter into a single path segment, so "a b" becomes
            // "a%20b". A null filter makes EscapeDataString throw.
            return string.Format("{0}/Search/Approver/List/{1}/{2}/{3}/{4}", _servicePath, companyId, businessUnit, cartId, System.Uri.EscapeDataString(filter));
        }

        public static string SearchApproversForCartCostCenters(int companyId, int businessUnit, string filter)
        {
            // This uses the same route as the cart search but without the cartId segment, so the
            // two routes differ only in how many segments they have.
            return string.Format("{0}/Search/Approver/List/{1}/{2}/{3}", _servicePath, companyId, businessUnit, System.Uri.EscapeDataString(filter));
        }
        #endregion
    }
}
