/*
 * Builds the relative request paths for the expense service, and each one starts with the shared
 * prefix "Expense/api". The methods only join strings: they send nothing, and the caller supplies
 * the host and the HTTP method. Free-text arguments go through Uri.EscapeDataString after a null
 * is turned into an empty string. So a null filter or name gives an empty query value and does not
 * throw.
 */
using System;
using System.Globalization;

namespace ValdaDor.Mobile.Services.Models.Settings
{
    /// <summary>
    /// Paths of the expense service: claims, categories, receipts and their sync.
    /// </summary>
    public static class ExpenseServiceConstants
    {
        /// <summary>
        /// Prefix shared by every path below; changing it moves all expense requests at once.
        /// </summary>
        private static readonly string _servicePath = "Expense/api";

        #region Claims

        public static string GetClaimSummary()
        {
            return _servicePath + "/Claim/Summary";
        }

        public static string GetClaimDetail(int cartId, int itemNumber)
        {
            return $"{_servicePath}/Claim/Detail/{cartId}/{itemNumber}";
        }

        public static string DeleteCartItem(int cartId, int itemNumber, bool reAddToReceipts)
        {
            // Booleans interpolate as "True" or "False", so DeleteCartItem(5, 2, true) gives
            // "Expense/api/Claim/Item/Delete/5/2/True".
            return $"{_servicePath}/Claim/Item/Delete/{cartId}/{itemNumber}/{reAddToReceipts}";
        }

        public static string UpdateCostcenters(int cartId, short itemNumber)
        {
            return $"{_servicePath}/Claim/Item/CostCenter/Update/{cartId}/{itemNumber}";
        }

        public static string GetExpenseCategories(int businessUnitId, string filter, bool isAdvance, bool isAllowance, bool isTripExpense, bool isGeneralExpense)
        {
            // The four flags become path segments in this order and the filter goes in the query;
            // a filter of "taxi & meals" becomes "?filter=taxi%20%26%20meals".
            return $"{_servicePath}/Category/List/{businessUnitId}/{isAdvance}/{isAllowance}/{isTripExpense}/{isGeneralExpense}?filter={Uri.EscapeDataString(filter ?? string.Empty)}";
        }

        public static string GetExpensePermissions()
        {
            return _servicePath + "/Permission";
        }

        public static string GetFormOfPayment()
        {
            return _servicePath + "/FormOfPayment/List";
        }

        public static string GetTripList(int companyId, int userId)
        {
            return $"{_servicePath}/Trip/List/{companyId}/{userId}";
        }

        public static string SearchCostCenters(int businessUnitId, string name)
        {
            return $"{_servicePath}/Search/CostCenter/{businessUnitId}?name={Uri.EscapeDataString(name ?? string.Empty)}";
        }

        #endregion Claims

        #region Receipts

        public static string GetReceiptList()
        {
            return _servicePath + "/Receipt/List";
        }

        public static string GetReceiptById(int receiptId)
        {
            return $"{_servicePath}/Receipt/{receiptId}";
        }

        public static string DeleteReceiptById(int receiptId)
        {
            return $"{_servicePath}/Receipt/Delete/{receiptId}";
        }

        /// <summary>
        /// The receipts to delete travel in the request body.
        /// </summary>
        public static string DeleteManyReceipts()
        {
            return _servicePath + "/Receipt/Delete";
        }

        public static string SyncReceipts()
        {
            return _servicePath + "/Receipt/Sync";
        }

        /// <summary>
        /// The date is sent in round-trip format, so its time and offset survive.
        /// </summary>
        public static string CheckLastSyncedReceipts(DateTime lastSyncDate)
        {
            // InvariantCulture keeps the digits and separators fixed whatever the device culture,
            // and escaping turns the colons into %3A and a '+' offset sign into %2B, so the query
            // parser does not read the plus as a space.
            return $"{_servicePath}/Receipt/Sync/Check?lastSyncDate={Uri.EscapeDataString(lastSyncDate.ToString("o", CultureInfo.InvariantCulture))}";
        }

        #endregion Receipts
    }
}
