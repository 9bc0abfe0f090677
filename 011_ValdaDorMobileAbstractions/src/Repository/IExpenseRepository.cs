/*
 * Contract for expenses: claim summary and detail, cost center updates, forms of payment,
 * categories, linked trips, permissions and receipt sync. The using aliases rename Result types,
 * so Result here stands for Result of ExpenseSummaryOverview. Most reads take getCached, which
 * defaults to false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using Result = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary.ExpenseSummaryOverview>;
using CartCategoryRulesResult = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<System.Collections.Generic.List<ValdaDor.Mobile.Platform.Models.DataModels.Category.ExpenseCategoryRules>>;
using CartResult = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType.ExpenseCart>;
using ExpenseLinkedTripResult = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<System.Collections.Generic.List<ValdaDor.Mobile.Platform.Models.DataModels.Expense.Trip.ExpenseLinkedTrip>>;
using ExpensePermissionsResult = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.Result<ValdaDor.Mobile.Platform.Models.DataModels.Permissions.ExpensePermissions>;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Expense claims, claim details, forms of payment, categories, permissions and receipts.
    /// </summary>
    public interface IExpenseRepository
    {
        Task<Result> GetExpenseClaimSummary(bool getCached = false);
        /// <summary>
        /// GetClaimDetail and UpdateCostCenters take the item number as a short.
        /// </summary>
        Task<CartResult> GetClaimDetail(int cartId, short itemNumber, bool getCached = false);
        Task<ResultBase> UpdateCostCenters(List<ValdaDor.Mobile.Platform.Models.DataModels.Shared.CostCenterAllocation> costCenters, int cartId, short itemNumber);
        Task<Result<List<FormOfPayment>>> GetFormOfPayment(bool getCached = false);
        /// <summary>
        /// Four bool flags, for advance, allowance, trip and general expenses, are passed with the
        /// business unit id and filter text.
        /// </summary>
        Task<CartCategoryRulesResult> GetExpenseCategories(int businessUnitId, string filter, bool isAdvance, bool isAllowance, bool isTripExpense, bool isGeneralExpense, bool getCached = false);
        Task<ExpenseLinkedTripResult> GetTripsToLink();
        Task<ExpensePermissionsResult> GetExpensePermissions(bool getCached = false);
        Task<Result<List<ReceiptAttachment>>> GetReceipts(bool getCached = false);
        Task<Result<ReceiptAttachment>> GetReceiptById(int receiptId, bool getCached = false);
        /// <summary>
        /// SyncReceipts sends a list and gets a list back, while SyncReceiptsFromLastDate asks only
        /// by a date.
        /// </summary>
        Task<Result<List<ReceiptAttachment>>> SyncReceipts(List<ReceiptAttachment> receipts);
        Task<Result<List<ReceiptAttachment>>> SyncReceiptsFromLastDate(DateTime lastSyncDate, bool getCached = false);
        Task<ResultBase> DeleteReceiptById(ReceiptAttachment receipt);
        /// <summary>
        /// Here the item number is an int, and reAddToReceipts is sent with it.
        /// </summary>
        Task<ResultBase> DeleteCartItem(int cartId, int itemNumber, bool reAddToReceipts);
        /// <summary>
        /// Offline receipts are removed by a local Guid, while DeleteReceiptById takes the whole
        /// ReceiptAttachment.
        /// </summary>
        Task<ResultBase> RemoveOfflineReceipt(Guid localReceiptGuid);
    }
}
