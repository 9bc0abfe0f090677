/*
 * Declares expense REST calls, and each takes the session Guid first. Claims and cart items are
 * addressed by cart id and item number. Receipts are read, synced and deleted either by id or in
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Category;
using ValdaDor.Mobile.Services.Models.Expense.Receipt;
using ValdaDor.Mobile.Services.Models.Expense.Summary;
using ValdaDor.Mobile.Services.Models.Expense.Trip;
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.Permissions;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for expense claims, categories, linked trips, permissions, receipts and forms of
    /// payment.
    /// </summary>
    public interface IExpenseServiceClient
    {
        Task<ExpenseSummaryOverview> GetClaimSummary(Guid sessionUid);
        /// <summary>
        /// Categories are scoped by business unit and filter text and take four independent flags
        /// for advance, allowance, trip and general expenses.
        /// </summary>
        Task<List<ExpenseCategoryRules>> GetExpenseCategories(Guid sessionUid, int businessUnitId, string filter, bool isAdvance, bool isAllowance, bool isTripExpense, bool isGeneralExpense);
        Task<ExpenseCart> GetClaimDetail(Guid sessionUid, int cartId, int itemNumber);
        /// <summary>
        /// itemNumber is an Int16 here, while GetClaimDetail and DeleteCartItem take it as an int.
        /// </summary>
        Task UpdateCostCenters(Guid sessionUid, List<CostCenterAllocation> costCenters, int cartId, Int16 itemNumber);
        Task<List<ExpenseLinkedTrip>> GetTripList(Guid sessionUid, int companyId, int userId);
        Task<ExpensePermissions> GetExpensePermissions(Guid sessionUid);
        Task DeleteCartItem(Guid sessionUid, int cartId, int itemNumber, bool reAddToReceipts);
        Task<List<ReceiptAttachment>> GetReceipts(Guid sessionUid);
        Task<ReceiptAttachment> GetReceiptById(Guid sessionUid, int receiptId);
        Task<List<ReceiptAttachment>> SyncReceipts(Guid sessionUid, List<ReceiptAttachment> receipts);
        /// <summary>
        /// Takes a DateTime rather than receipts, so the caller must supply the date of its
        /// previous sync.
        /// </summary>
        Task<List<ReceiptAttachment>> SyncReceiptsFromLastDate(Guid sessionUid, DateTime lastSyncDate);
        Task DeleteManyReceipts(Guid sessionUid, List<ReceiptAttachment> deleteReceipts);
        Task DeleteReceiptById(Guid sessionUid, int receiptId);
        Task<List<FormOfPayment>> GetFormOfPayment(Guid sessionUid);
    }
}
