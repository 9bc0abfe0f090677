/*
 * Turns service-layer expense responses into the app's platform data models, and turns cached
 * receipts back into service models for sending. Each public ...ToSuccess method takes one
 * response, returns a failed Result with "Response was empty" when the response is null, and
 * otherwise builds the platform model and returns a successful Result marked as having cached
 * data. Each matching ...ToFailure method wraps a failure type, exception and message in an empty
 * failed Result. Private helpers for cost centres, cart items, totals and additional fields are
 * shared by these methods. The cart path is the only asynchronous one, because it downloads item
 * attachments through the attachment repository while it maps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Trip;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Platform.Models.Enums.Sync;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;
using Attachment = ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment;
using Enums = ValdaDor.Mobile.Services.Models.Enums;
using FileAttachment = ValdaDor.Mobile.Services.Models.Attachment.FileAttachment;
using FileAttachmentDetail = ValdaDor.Mobile.Services.Models.Attachment.FileAttachmentDetail;
using FileAttachmentOcrDetail = ValdaDor.Mobile.Services.Models.Attachment.FileAttachmentOcrDetail;
using InputFieldType = ValdaDor.Mobile.Platform.Models.Enums.InputFieldType;
using OcrValues = ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt.OcrValues;
using User = ValdaDor.Mobile.Platform.Models.DataModels.Shared.User;

namespace ValdaDor.Mobile.Repository.Mappers
{
    /// <summary>
    /// Stateless collection of static mapping methods; nothing is stored between calls, so the
    /// methods can be called in any order. Missing nested service objects are mostly replaced by
    /// empty strings, zero, Guid.Empty, false or a fallback enum value rather than left null, so
    /// views can bind to the results directly.
    /// </summary>
    public class ExpenseMapper : BaseMapper
    {
        #region IN > OUT Mappings

        #region Expense Summary

        /// <summary>
        /// Builds the claim summary screen model: one summary row per status bucket that has items,
        /// a grand total row, and lists of expense and forex claims. A null response or a null
        /// Summary gives a failed Result; null claim lists just produce empty lists.
        /// </summary>
        public static Result<ExpenseSummaryOverview> ExpenseSummaryOverviewModelToSuccess(Services.Models.Expense.Summary.ExpenseSummaryOverview response)
        {
            // The null-conditional check covers both a null response and a response whose Summary
            // is missing, since every bucket row below reads from Summary.
            if (response?.Summary == null)
                return new Result<ExpenseSummaryOverview>(isSuccess: false, hasCachedData: false, data: null, userMessage: "Response was empty");

            // Summary, ExpenseClaims and ForexClaims are added to below without being created
            // here, so the ExpenseSummaryOverview constructor must create them.
            var expenseSummaryOverview = new ExpenseSummaryOverview();

            // A bucket row is added only when its quantity is above zero, so empty buckets are
            // hidden. Rows are added in a fixed order: open expenses, open forex, approval,
            // rejected, finance, reimbursed.
            if (response.Summary.OpenExpenseQuantity > 0)
            {
                expenseSummaryOverview.Summary.Add(new SummaryItem(type: SummaryItemType.OpenExpenseAllowance, name: "Open Expenses/Allowance", quantity: response.Summary.OpenExpenseQuantity, total: response.Summary.OpenExpenseTotal));
            }

            if (response.Summary.OpenForexQuantity > 0)
            {
                expenseSummaryOverview.Summary.Add(new SummaryItem(type: SummaryItemType.OpenForexAdvance, name: "Open Forex/Advances", quantity: response.Summary.OpenForexQuantity, total: response.Summary.OpenForexTotal));
            }

            if (response.Summary.ApprovalQuantity > 0)
            {
                expenseSummaryOverview.Summary.Add(new SummaryItem(type: SummaryItemType.Approval, name: "Waiting Approval", quantity: response.Summary.ApprovalQuantity, total: response.Summary.ApprovalTotal));
            }

            if (response.Summary.RejectedQuantity > 0)
            {
                expenseSummaryOverview.Summary.Add(new SummaryItem(type: SummaryItemType.Rejected, name: "Rejected", quantity: response.Summary.RejectedQuantity, total: response.Summary.RejectedTotal));
            }

            if (response.Summary.FinanceQuantity > 0)
            {
                expenseSummaryOverview.Summary.Add(new SummaryItem(type: SummaryItemType.Finance, name: "Waiting Finance", quantity: response.Summary.FinanceQuantity, total: response.Summary.FinanceTotal));
            }

            if (response.Summary.ReimbursedQuantity > 0)
            {
                expenseSummaryOverview.Summary.Add(new SummaryItem(type: SummaryItemType.Reimbursed, name: "Reimbursed", quantity: response.Summary.ReimbursedQuantity, total: response.Summary.ReimbursedTotal));
            }

            // Total
            var total = 0.0m;
            // The grand total is summed from the rows already added, so a bucket skipped for zero
            // quantity adds nothing. Example: open expenses 2 items for 100.00 and rejected 1 item
            // for 50.00 give a total row of quantity 3 and total 150.00.
            var quantity = 0;
            // Reads the Total and Quantity of each SummaryItem as stored by its constructor, so
            // the sum uses the same values the rows show.
            foreach (var item in expenseSummaryOverview.Summary)
            {
                total += item.Total;
                quantity += item.Quantity;
            }

            // The total row gets the All type so it can be told apart from the per-bucket rows
            // that make up Summary.
            expenseSummaryOverview.Total = new SummaryItem(type: SummaryItemType.All, name: "Claim Summary Overview", quantity, total);

            // Claims
            foreach (var claimSummary in response.ExpenseClaims ?? new List<Services.Models.Expense.Summary.ExpenseClaimSummary>())
            {
                // Each expense claim is copied field by field. A missing status falls back to
                // CartStatusType.Rejected with empty text, a missing user becomes Id 0, an empty
                // name and Guid.Empty, and null strings become empty strings.
                expenseSummaryOverview.ExpenseClaims.Add(new Platform.Models.DataModels.Expense.Summary.ExpenseClaimSummary
                {
                    TotalDue = claimSummary.TotalDue,
                    TotalLineItems = claimSummary.TotalLineItems,
                    Name = claimSummary.Name ?? "",
                    Status = new Status<CartStatusType>
                    {
                        Description = claimSummary.Status?.Description ?? "",
                        Colour = claimSummary.Status?.Colour ?? "",
                        Type = claimSummary.Status?.Id.ToEnum<CartStatusType>() ?? CartStatusType.Rejected
                    },
                    User = new Platform.Models.DataModels.Shared.User
                    {
                        Id = claimSummary.User?.Id ?? 0,
                        Name = claimSummary.User?.Name ?? "",
                        Guid = claimSummary.User?.Guid ?? Guid.Empty
                    },
                    Currency = claimSummary.Currency ?? "",
                    CartGuid = claimSummary.CartGuid,
                    CartId = claimSummary.CartId,
                    HasTravelSectors = claimSummary.HasTravelSectors,
                    LastExpenseDate = claimSummary.LastExpenseDate,
                    Reference = claimSummary.Reference ?? ""
                });
            }

            // Forex claims
            if (response.ForexClaims != null)
            {
                // Unlike expense claims, a null ForexClaims list is skipped by this if rather than
                // replaced with an empty list; both ways leave the ForexClaims collection empty.
                foreach (var forexClaimSummary in response.ForexClaims)
                {
                    // Forex claims carry the same claim fields as expense claims plus the amounts.
                    // A null ForexReceived list becomes an empty observable collection, so
                    // ForexReceivedList is never null after mapping.
                    Platform.Models.DataModels.Expense.Summary.ForexClaimSummary forexClaimSummaryItem = new Platform.Models.DataModels.Expense.Summary.ForexClaimSummary
                    {
                        AmountExpensed = forexClaimSummary.AmountExpensed,
                        AmountOutstanding = forexClaimSummary.AmountOutstanding,
                        AmountPaid = forexClaimSummary.AmountPaid,
                        AmountReceived = forexClaimSummary.AmountReceived,
                        AmountReturned = forexClaimSummary.AmountReturned,
                        ForexReceivedList = forexClaimSummary.ForexReceived != null ? new ObservableCollection<Platform.Models.DataModels.Expense.Summary.ForexReceived>(forexClaimSummary.ForexReceived.Select(x => new Platform.Models.DataModels.Expense.Summary.ForexReceived
                        {
                            CurrencyCode = x.CurrencyCode ?? "",
                            ForeignCurrencyAmount = x.ForeignCurrencyAmount,
                            TotalAmountIncTax = x.TotalAmountIncTax
                        }).ToList()) : new ObservableCollection<Platform.Models.DataModels.Expense.Summary.ForexReceived>(new List<Platform.Models.DataModels.Expense.Summary.ForexReceived>()),
                        Name = forexClaimSummary.Name ?? "",
                        Status = new Status<CartStatusType>
                        {
                            Description = forexClaimSummary.Status?.Description ?? "",
                            Colour = forexClaimSummary.Status?.Colour ?? "",
                            Type = forexClaimSummary.Status?.Id.ToEnum<CartStatusType>() ?? CartStatusType.Rejected
                        },
                        User = new Platform.Models.DataModels.Shared.User
                        {
                            Id = forexClaimSummary.User?.Id ?? 0,
                            Name = forexClaimSummary.User?.Name ?? "",
                            Guid = forexClaimSummary.User?.Guid ?? Guid.Empty
                        },
                        Currency = forexClaimSummary.Currency ?? "",
                        CartGuid = forexClaimSummary.CartGuid,
                        CartId = forexClaimSummary.CartId,
                        HasTravelSectors = forexClaimSummary.HasTravelSectors,
                        LastExpenseDate = forexClaimSummary.LastExpenseDate,
                        Reference = forexClaimSummary.Reference ?? ""
                    };

                    // Items are appended in the order the service returned them.
                    expenseSummaryOverview.ForexClaims.Add(forexClaimSummaryItem);
                }
            }

            // The success Result reports hasCachedData true and carries the fully built overview.
            return new Result<ExpenseSummaryOverview>(isSuccess: true, hasCachedData: true, data: expenseSummaryOverview, userMessage: "Successfully mapped expense summary");
        }

        /// <summary>
        /// Failure counterpart used when the summary call fails; data is null and hasCachedData
        /// false, so callers must check IsSuccess before reading Data.
        /// </summary>
        public static Result<ExpenseSummaryOverview> ExpenseSummaryOverviewModelToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<ExpenseSummaryOverview>(isSuccess: false, hasCachedData: false, data: null, userMessage: userMessage, failureType: failureType, exception: exception);
        }

        #endregion

        #region Expense Cart

        /// <summary>
        /// Maps a full expense cart, including its items and their attachments. This is
        /// asynchronous because mapClaimItems downloads each item attachment through
        /// attachmentRepository. Any attachment download failure throws out of this method rather
        /// than returning a failed Result, so callers need to catch it.
        /// </summary>
        public static async Task<Result<ExpenseCart>> ExpenseCartModelToSuccess(Services.Models.Cart.CartType.ExpenseCart response, IAttachmentRepository attachmentRepository)
        {
            if (response == null)
                return new Result<ExpenseCart>(isSuccess: false, hasCachedData: false, data: null, userMessage: "Response was empty");

            // Nested objects (user, status, business unit, permissions) are always created, using
            // defaults when the service omitted them, so the cart never holds null for these
            // members.
            var claimCart = new ExpenseCart
            {
                Guid = response.Guid,
                Id = response.Id,
                Name = response.Name ?? "",
                Reference = response.Reference ?? "",
                Locality = TravelEnumConversion.LocalityToData(response.Locality),
                Currency = response.Currency ?? "",
                SubmittedBy = response.SubmittedBy ?? "",
                User = new UserExtraDetail
                {
                    Id = response.User?.Id ?? 0,
                    Guid = response.User?.Guid ?? Guid.Empty,
                    Name = response.User?.Name ?? "",
                    EmailAddress = response.User?.EmailAddress ?? "",
                    EmployeeNumber = response.User?.EmployeeNumber ?? "",
                    JobTitle = response.User?.JobTitle ?? "",
                    MobileNumber = response.User?.MobileNumber ?? ""
                },
                Status = new Status<CartStatusType>
                {
                    Description = response.Status?.Description ?? "",
                    Colour = response.Status?.Colour ?? "",
                    Type = response.Status?.Id.ToEnum<CartStatusType>() ?? CartStatusType.Rejected
                },
                BusinessUnit = new BusinessUnit
                {
                    Id = response.BusinessUnit?.Id ?? 0,
                    Name = response.BusinessUnit?.Name ?? "",
                    Guid = response.BusinessUnit?.Guid ?? Guid.Empty,
                    DisplayValue = response.BusinessUnit?.Name ?? "",
                    Group = PickerGroupHelper.GetGroupingValue(response.BusinessUnit?.Name ?? "")
                },
                Permissions = new ClaimPermissions
                {
                    HasAuditLogAccess = response.Permissions?.HasAuditLogAccess ?? false,
                    HasCloseAccess = response.Permissions?.HasCloseAccess ?? false,
                    HasExpenseReport = response.Permissions?.HasExpenseReport ?? false,
                    HasFinanceAccess = response.Permissions?.HasFinanceAccess ?? false,
                    HasFinanceUpdateAccess = response.Permissions?.HasFinanceUpdateAccess ?? false,
                    HasFundsReturnedAccess = response.Permissions?.HasFundsReturnedAccess ?? false,
                    HasFundsReturnedUpdateAccess = response.Permissions?.HasFundsReturnedUpdateAccess ?? false,
                    HasOpenAccess = response.Permissions?.HasOpenAccess ?? false,
                    HasReceiptReportAccess = response.Permissions?.HasReceiptReportAccess ?? false,
                    HasReportsAccess = response.Permissions?.HasReportsAccess ?? false,
                    IsAutoPaymentsEnabled = response.Permissions?.IsAutoPaymentsEnabled ?? false,
                    IsBatchPaymentsEnabled = response.Permissions?.IsBatchPaymentsEnabled ?? false,
                    IsManualPaymentsEnabled = response.Permissions?.IsManualPaymentsEnabled ?? false,
                    ShowAddAdvance = response.Permissions?.ShowAddAdvance ?? false,
                    ShowCorporateCard = response.Permissions?.ShowCorporateCard ?? false,
                    ShowSubsistenceAllowance = response.Permissions?.ShowSubsistenceAllowance ?? false
                },
                DefaultAllocationSplit = mapCostCenterAllocations(response.DefaultAllocationSplit),
                Items = await mapClaimItems(response.Items, attachmentRepository),
                DateCreated = response.DateCreated,
                LastModified = response.LastModified,
                IsCardReconClaim = response.IsCardReconClaim,
                ApprovalGuid = response.ApprovalGuid,
                Total = mapTotal(response)
            };

            // Reached only after every item and attachment has been mapped, since the items are
            // awaited inside the initializer above.
            return new Result<ExpenseCart>(isSuccess: true, hasCachedData: true, data: claimCart, userMessage: "Successfully mapped claims details");
        }
        
        /// <summary>
        /// Copies the service total, then replaces TotalIncl with the sum of item LocalAmount
        /// values whenever the two differ. Tax and TotalExcl are kept as the service sent them. A
        /// missing Total gives a new default Total with no item summing.
        /// </summary>
        static Total mapTotal(Services.Models.Cart.CartType.ExpenseCart response)
        {
            if (response?.Total == null)
                return new Total();

            // The currency code, tax and excluding-tax amounts are copied unchanged; only
            // TotalIncl may be replaced below.
            var total = new Total
            {
                CurrencyCode = response.Total.CurrencyCode,
                Tax = response.Total.Tax,
                TotalExcl = response.Total.TotalExcl,
                TotalIncl = response.Total.TotalIncl
            };

            //  Sum of item amounts
            var itemsTotal = response.Items?.Sum(item => item.LocalAmount) ?? 0;

            // A cart that has a Total but no Items list is treated as having no items, so its
            // items total is zero.
            if (itemsTotal != total.TotalIncl)
            {
                // Example: a service TotalIncl of 100.00 with item LocalAmount values 40.00 and
                // 50.00 gives itemsTotal 90.00, so TotalIncl becomes 90.00 while Tax and TotalExcl
                // stay as sent.
                total.TotalIncl = itemsTotal;
            }

            return total;
        }

        /// <summary>
        /// Failure counterpart for the cart call, returning a failed Result with no data.
        /// </summary>
        public static Result<ExpenseCart> ExpenseCartModelToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<ExpenseCart>(isSuccess: false, hasCachedData: false, data: null, userMessage: userMessage, failureType: failureType, exception: exception);
        }
        

        /// <summary>
        /// Maps a cost centre allocation list into an observable collection for binding. A null or
        /// empty list gives an empty collection, and null entries inside the list are dropped.
        /// </summary>
        static ObservableCollection<CostCenterAllocation> mapCostCenterAllocations(List<Services.Models.Shared.CostCenterAllocation> dto)
        {
            if (dto == null || dto.Count < 1)
                return new ObservableCollection<CostCenterAllocation>();

            // DisplayValue is built from the raw Name and Code, so a null part shows as empty
            // text; for example Name "Sales" and Code "CC1" give "Sales (CC1)". Group comes from
            // PickerGroupHelper on the name, for grouping in pickers.
            var costCenterAllocations = dto.Where(cc => cc != null).Select(cc => new CostCenterAllocation
            {
                Id = cc.Id,
                Name = cc.Name ?? "",
                Code = cc.Code ?? "",
                Amount = cc.Amount,
                Percentage = cc.Percentage,
                DisplayValue = cc.Name + " (" + cc.Code + ")",
                Note = cc.Note ?? "",
                CartId = cc.CartId,
                ItemNumber = cc.ItemNumber,
                Group = PickerGroupHelper.GetGroupingValue(cc.Name ?? "")
            }).ToList();

            // A new collection is returned each call, so the cart default split and each item's
            // allocations never share an instance.
            return new ObservableCollection<CostCenterAllocation>(costCenterAllocations);
        }

        /// <summary>
        /// Maps cart items one by one, in service order, and downloads each item's attachments
        /// before moving to the next item. Downloads run sequentially because each one is awaited
        /// inside the loop.
        /// </summary>
        static async Task<ObservableCollection<ExpenseCartItem>> mapClaimItems(List<Services.Models.Cart.CartItemType.ExpenseCartItem> dto, IAttachmentRepository attachmentRepository)
        {
            // Created before the empty check so a null or empty input returns an empty collection,
            // never null.
            var items = new ObservableCollection<ExpenseCartItem>();
            if (dto == null || dto.Count < 1)
                return items;

            // The order of items is kept as the service sent them.
            foreach (var item in dto)
            {
                // Null strings become empty strings, a missing ForeignCurrencyAmount becomes 0,
                // and a missing sector becomes Id 0 with type SectorType.All. LinkedTrip is the
                // one nested member left null when the service sends none.
                var claimItem = new ExpenseCartItem
                {
                    Reason = item.Reason ?? "",
                    SupplierName = item.SupplierName ?? "",
                    InvoiceNo = item.InvoiceNo ?? "",
                    AppliedExchangeRate = item.AppliedExchangeRate,
                    Quantity = item.Quantity,
                    NoReceiptReason = item.NoReceiptReason ?? "",
                    ForeignCurrencyAmount = item.ForeignCurrencyAmount ?? 0,
                    ForeignCurrencyCode = item.ForeignCurrencyCode ?? "",
                    ForeignUnitRateIncl = (item.ForeignUnitRateIncl > 0) ? item.ForeignUnitRateIncl : null,
                    LocalAmount = item.LocalAmount,
                    CurrencyCode = item.CurrencyCode ?? "",
                    ItemNumber = item.ItemNumber,
                    LinkedTrip = item.LinkedTrip != null ? new ExpenseLinkedTrip
                    {
                        TripReference = item.LinkedTrip.TripReference ?? "",
                        DateFrom = item.LinkedTrip.DateFrom,
                        DateTo = item.LinkedTrip.DateTo,
                        Name = item.LinkedTrip.Name ?? ""
                    } : null,
                    SegmentGuid = item.SegmentGuid,
                    SlipDate = item.SlipDate,
                    LastModified = item.LastModified,
                    DateCreated = item.DateCreated,
                    CostCenterAllocations = mapCostCenterAllocations(item.CostCenterAllocations),
                    Status = new Status<CartItemStatusType>
                    {
                        Description = item.Status?.Description ?? "",
                        Colour = item.Status?.Colour ?? "",
                        Type = item.Status?.Id.ToEnum<CartItemStatusType>() ?? CartItemStatusType.Rejected
                    },
                    FormOfPayment = new FormOfPayment
                    {
                        Guid = item.FormOfPayment?.Guid ?? Guid.Empty,
                        Type = item.FormOfPayment?.Type ?? "",
                        Description = item.FormOfPayment?.Description ?? "",
                        DisplayValue = item.FormOfPayment?.Description ?? "",
                        Active = item.FormOfPayment?.Active ?? false
                    },
                    Sector = new Sector
                    {
                        Id = item.Sector?.Id ?? 0,
                        Type = item.Sector?.Id.ToEnum<SectorType>() ?? SectorType.All,
                        Name = item.Sector?.Description ?? ""
                    },
                    IsCardRecon = item.IsCardRecon,
                    DuplicateReceiptReason = item.DuplicateReceiptReason ?? ""
                };

                // Category
                if (item.Category != null)
                {
                    // Category is set only when the service sent one, so claimItem.Category keeps
                    // whatever the ExpenseCartItem constructor gives it otherwise. Unlike the
                    // category list mapping, Group is computed from the description and the
                    // instruction's Accepted flag is copied.
                    claimItem.Category = new ExpenseCategoryRules
                    {
                        Id = item.Category.Id,
                        ShowReason = item.Category.ShowReason,
                        ShowInvoiceNo = item.Category.ShowInvoiceNo,
                        ShowSupplier = item.Category.ShowSupplier,
                        AlwaysAudit = item.Category.AlwaysAudit,
                        AttachmentRequired = item.Category.AttachmentRequired,
                        AuditValue = item.Category.AuditValue,
                        Quantity = new Platform.Models.DataModels.Category.Quantity()
                        {
                            Description = item.Category.Quantity?.Description ?? "",
                            Rate = item.Category.Quantity?.Rate ?? 0,
                            CurrencyCode = item.Category.Quantity?.CurrencyCode ?? ""
                        },
                        Code = item.Category.Code ?? "",
                        Description = item.Category.Description ?? "",
                        Instruction = new SpecialInstruction
                        {
                            Description = item.Category.Instruction?.Description ?? "",
                            ShowCheckbox = item.Category.Instruction?.ShowCheckbox ?? false,
                            Accepted = item.Category.Instruction?.Accepted ?? false
                        },
                        MaxValue = item.Category.MaxValue,
                        AdditionalFields = mapExpenseAdditionalFields(item.Category.AdditionalFields ?? new List<Services.Models.Category.AdditionalField>()),
                        DisplayValue = item.Category.Description ?? "",
                        Group = PickerGroupHelper.GetGroupingValue(item.Category.Description ?? ""),
                        IsPersonalExpense = item.Category.IsPersonalExpense,
                        IsNoReceiptEnabled = item.Category.IsNoReceiptEnabled
                    };
                }

                // Attachments
                if (item.Attachments != null)
                {
                    // Attachments are appended to claimItem.Attachments, so that collection must
                    // be created by the ExpenseCartItem constructor.
                    foreach (var attachmentDetail in item.Attachments)
                    {
                        // Downloads each attachment by its Guid and Id and stores it locally. A
                        // missing TypeId is passed as AttachmentType.Unknown.
                        // ConfigureAwait(false) lets the rest of the mapping continue on a
                        // thread-pool thread, so nothing here may rely on the UI thread.
                        var attachmentResult =  await attachmentRepository.DownloadAndSaveAttachmentLocally(attachmentDetail.Guid, attachmentDetail.Id, attachmentDetail.TypeId?.ToEnum<AttachmentType>() ?? AttachmentType.Unknown, true).ConfigureAwait(false);
                        // A failed download stops the whole cart mapping by throwing the
                        // repository's exception, or a plain Exception when none was given; items
                        // already mapped are discarded with it.
                        if (attachmentResult.HasFailed)
                            throw attachmentResult.Exception ?? new Exception();
                        // Wraps the downloaded attachment with its OCR status, reason, duplicate
                        // flag and display status. A null downloaded attachment is replaced with a
                        // new empty Attachment so the wrapper always has one.
                        claimItem.Attachments.Add(new AttachmentOcr(attachmentResult.Data ?? new Attachment(),attachmentDetail.StatusId.ToEnum<OcrStatusType>(),attachmentDetail.Reason ?? "", attachmentDetail.OcrValues?.IsDuplicate ?? false, attachmentDetail.OcrDisplayStatusId.ToEnum<OcrDisplayStatusType>()));
                    }
                }

                // Added only after all of its attachments succeeded.
                items.Add(claimItem);
            }

            return items;
        }


        #endregion

        #region Categories

        /// <summary>
        /// Maps the list of expense categories offered for selection. A null list fails; an empty
        /// list succeeds with an empty result.
        /// </summary>
        public static Result<List<ExpenseCategoryRules>> ExpenseCategoriesModelToSuccess(List<Services.Models.Category.ExpenseCategoryRules> response)
        {
            if (response == null)
                return new Result<List<ExpenseCategoryRules>>(isSuccess: false, hasCachedData: false, data: null, userMessage: "Response was empty");

            // Unlike the cart item category, Group is taken from the service value rather than
            // computed, and the instruction's Accepted flag is not copied, so it keeps the
            // SpecialInstruction default.
            var categories = new List<ExpenseCategoryRules>();
            // One category is produced per service entry, in order, with no filtering of
            // duplicates.
            foreach (var category in response)
            {
                // Mapp category
                categories.Add(new ExpenseCategoryRules
                {
                    AlwaysAudit = category.AlwaysAudit,
                    AttachmentRequired = category.AttachmentRequired,
                    AuditValue = category.AuditValue,
                    Code = category.Code ?? "",
                    Description = category.Description ?? "",
                    Group = category.Group ?? "",
                    Id = category.Id,
                    Quantity = new Platform.Models.DataModels.Category.Quantity
                    {
                        Description = category.Quantity?.Description ?? "",
                        Rate = category.Quantity?.Rate ?? 0,
                        CurrencyCode = category.Quantity?.CurrencyCode ?? ""
                    },
                    Instruction = new SpecialInstruction
                    {
                        Description = category.Instruction?.Description ?? "",
                        ShowCheckbox = category.Instruction?.ShowCheckbox ?? false
                    },
                    ShowInvoiceNo = category.ShowInvoiceNo,
                    ShowReason = category.ShowReason,
                    ShowSupplier = category.ShowSupplier,
                    MaxValue = category.MaxValue,
                    DisplayValue = category.Description ?? "",
                    AdditionalFields = mapExpenseAdditionalFields(category.AdditionalFields ?? new List<Services.Models.Category.AdditionalField>()),
                    IsPersonalExpense = category.IsPersonalExpense,
                    IsNoReceiptEnabled = category.IsNoReceiptEnabled
                });
            }

            // The list is returned as a plain List, not an observable collection.
            return new Result<List<ExpenseCategoryRules>>(isSuccess: true, hasCachedData: true, data: categories, userMessage: "Successfully mapped categories");
        }

        /// <summary>
        /// Failure counterpart for the category call.
        /// </summary>
        public static Result<List<ExpenseCategoryRules>> ExpenseCategoriesModelToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<ExpenseCategoryRules>>(isSuccess: false, hasCachedData: false, data: null, userMessage: userMessage, failureType: failureType, exception: exception);
        }

        #endregion

        #region Forms Of Payment

        /// <summary>
        /// Maps the available forms of payment into picker items whose DisplayValue is the
        /// description.
        /// </summary>
        public static Result<List<FormOfPayment>> FormOfPaymentModelToSuccess(List<Services.Models.Payment.FormOfPayment> response)
        {
            if (response == null)
                return new Result<List<FormOfPayment>>(isSuccess: false, hasCachedData: false, data: null, userMessage: "Response was empty");

            // The result keeps the service order and count.
            var forms = new List<FormOfPayment>();
            // Id is taken from this local counter rather than from the service data; the loop does
            // not change it after it is set here.
            var id = 1;
            // The loop has no braces, so its body is the single Add call.
            foreach (var formOfPayment in response)
                forms.Add(new FormOfPayment
                {
                    Description = formOfPayment.Description ?? "",
                    Guid = formOfPayment.Guid,
                    Id = id,
                    Type = formOfPayment.Type ?? "",
                    Active = formOfPayment.Active,
                    DisplayValue = formOfPayment.Description ?? ""
                });

            // A null response fails above; an empty list succeeds with an empty result.
            return new Result<List<FormOfPayment>>(isSuccess: true, hasCachedData: true, data: forms, userMessage: "Successfully mapped forms of payment");
        }

        public static Result<List<FormOfPayment>> FormOfPaymentModelToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<FormOfPayment>>(isSuccess: false, hasCachedData: false, data: null, userMessage: userMessage, failureType: failureType, exception: exception);
        }

        #endregion

        #region Trips

        /// <summary>
        /// Maps the trips an expense can be linked to into picker items. The service trips carry no
        /// Id of their own in this mapping, so ids are assigned from a counter.
        /// </summary>
        public static Result<List<ExpenseLinkedTrip>> TripModelToSuccess(List<Services.Models.Expense.Trip.ExpenseLinkedTrip> response)
        {
            if (response == null)
                return new Result<List<ExpenseLinkedTrip>>(isSuccess: false, hasCachedData: false, data: null, userMessage: "Response was empty");

            var trips = new List<ExpenseLinkedTrip>();
            // Ids start at 0 and go up by one per trip, so they follow the service order: the
            // first trip gets 0, the third gets 2.
            var id = 0;
            foreach (var linkedTrip in response)
            {
                // DisplayValue uses the raw Name and TripReference, so a null part shows as empty
                // text; for example Name "Berlin" and TripReference "T12" give "Berlin (#T12)".
                // Group is computed from the name for grouping in the picker.
                trips.Add(new ExpenseLinkedTrip
                {
                    Id = id,
                    DisplayValue = linkedTrip.Name + " (#" + linkedTrip.TripReference + ")",
                    Name = linkedTrip.Name ?? "",
                    TripReference = linkedTrip.TripReference ?? "",
                    Group = PickerGroupHelper.GetGroupingValue(linkedTrip.Name ?? "")
                });
                // Incremented after Add so each trip's Id equals its index in the returned list.
                id++;
            }

            return new Result<List<ExpenseLinkedTrip>>(isSuccess: true, hasCachedData: true, data: trips, userMessage: "Successfully mapped trip references");
        }

        public static Result<List<ExpenseLinkedTrip>> TripModelToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<ExpenseLinkedTrip>>(isSuccess: false, hasCachedData: false, data: null, userMessage: userMessage, failureType: failureType, exception: exception);
        }

        #endregion

        #region Permissions

        /// <summary>
        /// Copies the expense feature switches and the late claim day limit straight across; there
        /// are no nested objects to default.
        /// </summary>
        public static Result<ExpensePermissions> ExpensePermissionsToSuccess(Services.Models.Permissions.ExpensePermissions response)
        {
            if (response == null)
                return new Result<ExpensePermissions>(isSuccess: false, hasCachedData: false, data: null, userMessage: "Response was empty");

            // LateClaimAmountOfDaysAllowed is copied unchanged, with no range check here.
            var permissions = new ExpensePermissions
            {
                IsExpenseClaimsEnabled = response.IsExpenseClaimsEnabled,
                IsCreditCardReconEnabled = response.IsCreditCardReconEnabled,
                IsLateClaimFlowEnabled = response.IsLateClaimFlowEnabled,
                IsNoReceiptFlowEnabled = response.IsNoReceiptFlowEnabled,
                LateClaimAmountOfDaysAllowed = response.LateClaimAmountOfDaysAllowed
            };

            return new Result<ExpensePermissions>(isSuccess: true, hasCachedData: true, data: permissions, userMessage: "Successfully mapped expense permissions");
        }

        public static Result<ExpensePermissions> ExpensePermissionsToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<ExpensePermissions>(isSuccess: false, hasCachedData: false, data: null, userMessage: userMessage, failureType: failureType, exception: exception);
        }

        #endregion

        #region Receipt Attachments

        /// <summary>
        /// Maps the user's receipts from the service into local receipt attachments. Each one is
        /// marked as already synced because it came from the service, and a missing category, form
        /// of payment or OCR values is left unset rather than filled with defaults.
        /// </summary>
        public static Result<List<ReceiptAttachment>> ReceiptAttachmentListToSuccess(List<Services.Models.Expense.Receipt.ReceiptAttachment> response)
        {
            if (response == null)
                return new Result<List<ReceiptAttachment>>(isSuccess: false, hasCachedData: false, data: null, userMessage: "Response was empty");

            var receiptList = new List<ReceiptAttachment>();
            foreach (var receipt in response)
            {
                // The constructor takes the file size as the byte length of FileBytes, which is 0
                // when no bytes were sent, and two empty strings. A missing TypeId gives
                // AttachmentType.Unknown for Type, while the raw TypeId is also passed to the
                // constructor.
                var item = new ReceiptAttachment(receipt.Id, receipt.Guid, receipt.TypeId, receipt.FileName ?? "", receipt.FileBytes?.Length ?? 0, "", "", receipt.StatusId.ToEnum<OcrStatusType>(), receipt.Reason ?? "", receipt.Supplier ?? "", receipt.Amount, receipt.InvoiceNo ?? "", receipt.OcrValues?.IsDuplicate ?? false, receipt.OcrDisplayStatusId.ToEnum<OcrDisplayStatusType>())
                {
                    ReasonForReceipt = receipt.ReasonForReceipt ?? "",
                    ReceiptDate = receipt.ReceiptDate,
                    ReceiptId = receipt.ReceiptId,
                    Currency = receipt.Currency ?? "",
                    Name = receipt.FileName ?? "",
                    Latitude = receipt.Latitude,
                    Longitude = receipt.Longitude,
                    Type = receipt.TypeId?.ToEnum<AttachmentType>() ?? AttachmentType.Unknown,
                    CreatedDate = receipt.CreatedDate,
                    LastModified = receipt.LastModified,
                    SyncStatus = SyncStatusType.Successful,
                    OfflineSyncGuid = receipt.OfflineSyncGuid
                };

                // OCR values are replaced only when the service sent them; otherwise
                // item.OcrValues keeps the constructor's value. The duplicate flag was already
                // given to the constructor above.
                if (receipt.OcrValues != null)
                    item.OcrValues = new OcrValues
                    {
                        IsDuplicate = receipt.OcrValues.IsDuplicate,
                        Amount = receipt.OcrValues.Amount,
                        InvoiceNo = receipt.OcrValues.InvoiceNo ?? "",
                        SupplierName = receipt.OcrValues.SupplierName ?? ""
                    };
                
                // Category
                if (receipt.Category != null && receipt.Category.Id > 0)
                {
                    // A category with Id 0 or below is treated as no category. Instruction,
                    // Quantity and AdditionalFields are set separately below, each only when
                    // present.
                    item.Category = new ExpenseCategoryRules
                    {
                        Id = receipt.Category.Id,
                        ShowReason = receipt.Category.ShowReason,
                        ShowInvoiceNo = receipt.Category.ShowInvoiceNo,
                        ShowSupplier = receipt.Category.ShowSupplier,
                        AlwaysAudit = receipt.Category.AlwaysAudit,
                        AttachmentRequired = receipt.Category.AttachmentRequired,
                        AuditValue = receipt.Category.AuditValue,
                        Code = receipt.Category.Code ?? "",
                        Description = receipt.Category.Description ?? "",
                        Group = receipt.Category.Group ?? "",
                        MaxValue = receipt.Category.MaxValue,
                        DisplayValue = receipt.Category.Description ?? "",
                        IsPersonalExpense = receipt.Category.IsPersonalExpense,
                        IsNoReceiptEnabled = receipt.Category.IsNoReceiptEnabled
                    };

                    // Without an instruction from the service, Category.Instruction keeps the
                    // value set by the new ExpenseCategoryRules.
                    if (receipt.Category.Instruction != null)
                        item.Category.Instruction = new SpecialInstruction
                        {
                            Description = receipt.Category.Instruction.Description ?? "",
                            ShowCheckbox = receipt.Category.Instruction.ShowCheckbox
                        };

                    if (receipt.Category.Quantity != null)
                        item.Category.Quantity = new Platform.Models.DataModels.Category.Quantity
                        {
                            Description = receipt.Category.Quantity.Description ?? "",
                            Rate = receipt.Category.Quantity.Rate,
                            CurrencyCode = receipt.Category.Quantity.CurrencyCode ?? ""
                        };

                    if (receipt.Category.AdditionalFields != null)
                        item.Category.AdditionalFields = mapExpenseAdditionalFields(receipt.Category.AdditionalFields);
                }

                // FormOfPayment is copied without an Id, so the Id keeps the new object's default.
                if (receipt.FormOfPayment != null)
                    item.FormOfPayment = new FormOfPayment
                    {
                        Description = receipt.FormOfPayment.Description ?? "",
                        Guid = receipt.FormOfPayment.Guid,
                        Type = receipt.FormOfPayment.Type ?? "",
                        Active = receipt.FormOfPayment.Active,
                        DisplayValue = receipt.FormOfPayment.Description ?? ""
                    };

                receiptList.Add(item);
            }

            // A null response fails; an empty list succeeds with an empty list.
            return new Result<List<ReceiptAttachment>>(isSuccess: true, hasCachedData: true, data: receiptList, userMessage: "Successfully mapped expense permissions");
        }

        public static Result<List<ReceiptAttachment>> ReceiptAttachmentListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<ReceiptAttachment>>(isSuccess: false, hasCachedData: false, data: null, userMessage: userMessage, failureType: failureType, exception: exception);
        }

        /// <summary>
        /// Single-receipt version of the list mapping above, with the same field rules: synced
        /// status, category only when its Id is above 0, and optional parts set only when present.
        /// </summary>
        public static Result<ReceiptAttachment> ReceiptByIdListToSuccess(Services.Models.Expense.Receipt.ReceiptAttachment response)
        {
            if (response == null)
                return new Result<ReceiptAttachment>(isSuccess: false, hasCachedData: false, data: null, userMessage: "Response was empty");

            // Same constructor arguments as the list mapping: file size from the FileBytes length
            // or 0, and two empty strings.
            var receipt = new ReceiptAttachment(response.Id, response.Guid, response.TypeId, response.FileName ?? "", response.FileBytes?.Length ?? 0, "", "",
                response.StatusId.ToEnum<OcrStatusType>(), response.Reason ?? "", response.Supplier ?? "", response.Amount, response.InvoiceNo ?? "",
                response.OcrValues?.IsDuplicate ?? false, response.OcrDisplayStatusId.ToEnum<OcrDisplayStatusType>())
            {
                ReasonForReceipt = response.ReasonForReceipt ?? "",
                ReceiptDate = response.ReceiptDate,
                ReceiptId = response.ReceiptId,
                Currency = response.Currency ?? "",
                Name = response.FileName ?? "",
                Latitude = response.Latitude,
                Longitude = response.Longitude,
                Type = response.TypeId?.ToEnum<AttachmentType>() ?? AttachmentType.Unknown,
                CreatedDate = response.CreatedDate,
                LastModified = response.LastModified,
                SyncStatus = SyncStatusType.Successful,
                OfflineSyncGuid = response.OfflineSyncGuid
            };

            // OCR values are only replaced when the service sent them.
            if (response.OcrValues != null)
                receipt.OcrValues = new OcrValues
                {
                    IsDuplicate = response.OcrValues.IsDuplicate,
                    Amount = response.OcrValues.Amount,
                    InvoiceNo = response.OcrValues.InvoiceNo ?? "",
                    SupplierName = response.OcrValues.SupplierName ?? ""
                };
            
            // Category
            if (response.Category != null && response.Category.Id > 0)
            {
                // Instruction, Quantity and AdditionalFields are filled in below only when the
                // service provided them.
                receipt.Category = new ExpenseCategoryRules
                {
                    Id = response.Category.Id,
                    ShowReason = response.Category.ShowReason,
                    ShowInvoiceNo = response.Category.ShowInvoiceNo,
                    ShowSupplier = response.Category.ShowSupplier,
                    AlwaysAudit = response.Category.AlwaysAudit,
                    AttachmentRequired = response.Category.AttachmentRequired,
                    AuditValue = response.Category.AuditValue,
                    Code = response.Category.Code ?? "",
                    Description = response.Category.Description ?? "",
                    Group = response.Category.Group ?? "",
                    MaxValue = response.Category.MaxValue,
                    DisplayValue = response.Category.Description ?? "",
                    IsPersonalExpense = response.Category.IsPersonalExpense,
                    IsNoReceiptEnabled = response.Category.IsNoReceiptEnabled
                };

                if (response.Category.Instruction != null)
                    receipt.Category.Instruction = new SpecialInstruction
                    {
                        Description = response.Category.Instruction.Description ?? "",
                        ShowCheckbox = response.Category.Instruction.ShowCheckbox
                    };

                if (response.Category.Quantity != null)
                    receipt.Category.Quantity = new Platform.Models.DataModels.Category.Quantity
                    {
                        Description = response.Category.Quantity.Description ?? "",
                        Rate = response.Category.Quantity.Rate,
                        CurrencyCode = response.Category.Quantity.CurrencyCode ?? ""
                    };
                
                if (response.Category.AdditionalFields != null)
                    receipt.Category.AdditionalFields = mapExpenseAdditionalFields(response.Category.AdditionalFields);
            }

            // Mapped only when present, so a receipt without a form of payment keeps the
            // constructor's value.
            if (response.FormOfPayment != null)
                receipt.FormOfPayment = new FormOfPayment
                {
                    Description = response.FormOfPayment.Description ?? "",
                    Guid = response.FormOfPayment.Guid,
                    Type = response.FormOfPayment.Type ?? "",
                    Active = response.FormOfPayment.Active,
                    DisplayValue = response.FormOfPayment.Description ?? ""
                };
            
            return new Result<ReceiptAttachment>(isSuccess: true, hasCachedData: true, data: receipt, userMessage: "Successfully mapped expense permissions");
        }

        public static Result<ReceiptAttachment> ReceiptByIdListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<ReceiptAttachment>(isSuccess: false, hasCachedData: false, data: null, userMessage: userMessage, failureType: failureType, exception: exception);
        }
        
        #endregion

        #region Shared

        #region Additional Fields
        /// <summary>
        /// Converts service additional fields into platform fields in the same order. The list must
        /// not be null, which is why every caller either passes an empty list or checks for null
        /// first.
        /// </summary>
        static List<AdditionalField> mapExpenseAdditionalFields(List<Services.Models.Category.AdditionalField> fields)
        {
            var additionalFields = new List<AdditionalField>();
            // A null entry in the list would throw here, since field members are read without a
            // null check.
            foreach (var field in fields)
            {
                var additionalField = new AdditionalField
                {
                    Id = field.Id,
                    Placeholder = field.Placeholder ?? "",
                    Code = field.Code ?? "",
                    Type = field.TypeId.ToEnum<InputFieldType>(),
                    Value = field.Value ?? "",
                    FieldOrder = field.FieldOrder,
                    IsRequired = field.IsRequired,
                    ShowField = field.ShowField
                };

                // DateValue is copied only for date fields; for any other type it keeps the
                // AdditionalField default.
                if (additionalField.Type == InputFieldType.Date)
                    additionalField.DateValue = field.DateValue;

                additionalFields.Add(additionalField);
            }

            return additionalFields;
        }

        /// <summary>
        /// Reverse of mapExpenseAdditionalFields, used when sending a receipt's category back to
        /// the service. Strings are copied as they are, without empty-string defaults, and the list
        /// must not be null.
        /// </summary>
        static List<Services.Models.Category.AdditionalField> mapServiceExpenseAdditionalFields(List<AdditionalField> fields)
        {
            var additionalFields = new List<Services.Models.Category.AdditionalField>();
            foreach (var field in fields)
            {
                var additionalField = new Services.Models.Category.AdditionalField
                {
                    Id = field.Id,
                    Placeholder = field.Placeholder,
                    Code = field.Code,
                    Type = field.TypeId.ToEnum<Enums.InputFieldType>(),
                    Value = field.Value,
                    FieldOrder = field.FieldOrder,
                    IsRequired = field.IsRequired,
                    ShowField = field.ShowField
                };

                // As in the inbound mapping, only date fields carry a DateValue to the service.
                if (additionalField.Type == Enums.InputFieldType.Date)
                    additionalField.DateValue = field.DateValue;
                
                additionalFields.Add(additionalField);
            }

            return additionalFields;
        }
        #endregion

        /// <summary>
        /// Merges cached and service receipts by Id, keeping the newer copy of each. Only receipts
        /// whose Id appears in both lists are kept, and the result follows the order of
        /// serviceList.
        /// </summary>
        public static List<ReceiptAttachment> MergeReceiptLists(List<ReceiptAttachment> cachedList, List<ReceiptAttachment> serviceList)
        {
            var mergedList = new List<ReceiptAttachment>();

            // Each service receipt is looked up among the cached ones; service receipts with no
            // cached match are not added.
            foreach (var sItem in serviceList)
            {
                // The break below means only the first cached receipt with the same Id is
                // compared, even if the cache holds several.
                foreach (var cItem in cachedList.Where(cItem => sItem.Id == cItem.Id))
                {
                    // The service copy wins on a tie. Example: cached LastModified 10:00 and
                    // service 10:05 keep the service copy; cached 10:10 and service 10:05 keep the
                    // cached copy.
                    mergedList.Add(sItem.LastModified >= cItem.LastModified ? sItem : cItem);
                    break;
                }
            }

            return mergedList;
        }
        
        #endregion
        #endregion

        #region OUT > IN Mappings

        #region Receipt Attachments
        
        /// <summary>
        /// Converts local receipts into service receipts for upload, one per receipt, in the same
        /// order. File bytes, MIME type and the offline sync Guid go along with each receipt.
        /// </summary>
        public static List<Services.Models.Expense.Receipt.ReceiptAttachment> MapReceiptAttachmentForService(List<ReceiptAttachment> receipts)
        {
            var list = new List<Services.Models.Expense.Receipt.ReceiptAttachment>();
            
            foreach (var receipt in receipts)
            {
                // FileName comes from CleanName and FileExt from Extension. Missing coordinates
                // are sent as 0, and TypeId is set to the image type for every receipt whatever
                // its own Type is.
                var item = new Services.Models.Expense.Receipt.ReceiptAttachment
                {
                    Id = receipt.Id,
                    Guid = receipt.Guid,
                    Reason = receipt.Reason,
                    Status = receipt.Status.ToEnum<Services.Models.Enums.OcrStatusType>(),
                    Amount = receipt.Amount,
                    ReasonForReceipt = receipt.ReasonForReceipt,
                    ReceiptDate = receipt.ReceiptDate,
                    ReceiptId = receipt.ReceiptId,
                    Currency = receipt.Currency,
                    FileExt = receipt.Extension,
                    FileName = receipt.CleanName,
                    Latitude = receipt.Latitude ?? 0,
                    Longitude = receipt.Longitude ?? 0,
                    Supplier = receipt.SupplierName,
                    TypeId = (short)AttachmentType.Image,
                    CreatedDate = receipt.CreatedDate,
                    LastModified = receipt.LastModified,
                    InvoiceNo = receipt.InvoiceNo,
                    MimeType = receipt.MimeType,
                    FileBytes = receipt.FileBytes,
                    OfflineSyncGuid = receipt.OfflineSyncGuid
                };

                // OCR values and the form of payment are set inside this branch, so they are only
                // sent for receipts that have a category. Quantity, Instruction and
                // AdditionalFields are read from the category without null checks.
                if (receipt.Category != null)
                {
                    item.Category = new Services.Models.Category.ExpenseCategoryRules
                    {
                        Id = receipt.Category.Id,
                        ShowReason = receipt.Category.ShowReason,
                        ShowInvoiceNo = receipt.Category.ShowInvoiceNo,
                        ShowSupplier = receipt.Category.ShowSupplier,
                        AlwaysAudit = receipt.Category.AlwaysAudit,
                        AttachmentRequired = receipt.Category.AttachmentRequired,
                        AuditValue = receipt.Category.AuditValue,
                        Quantity = new Services.Models.Category.Quantity
                        {
                            Description = receipt.Category.Quantity.Description,
                            Rate = receipt.Category.Quantity.Rate,
                            CurrencyCode = receipt.Category.Quantity.CurrencyCode
                        },
                        Code = receipt.Category.Code,
                        Description = receipt.Category.Description,
                        Group = receipt.Category.Group,
                        Instruction = new Services.Models.Category.SpecialInstruction
                        {
                            Description = receipt.Category.Instruction.Description,
                            ShowCheckbox = receipt.Category.Instruction.ShowCheckbox
                        },
                        MaxValue = receipt.Category.MaxValue,
                        AdditionalFields = mapServiceExpenseAdditionalFields(receipt.Category.AdditionalFields),
                        IsPersonalExpense = receipt.Category.IsPersonalExpense,
                        IsNoReceiptEnabled = receipt.Category.IsNoReceiptEnabled
                    };

                    // Fields missing from OcrValues are sent as false, 0 or null.
                    if (receipt.OcrValues != null)
                    {
                        item.OcrValues = new Services.Models.Expense.Receipt.OcrValues
                        {
                            IsDuplicate = receipt.OcrValues?.IsDuplicate ?? false,
                            Amount = receipt.OcrValues?.Amount ?? 0,
                            InvoiceNo = receipt.OcrValues?.InvoiceNo,
                            SupplierName = receipt.OcrValues?.SupplierName
                        };
                    }
                    
                    // A form of payment without a Guid is sent with a newly generated Guid, so
                    // each such send gets a different one.
                    if (receipt.FormOfPayment != null)
                    {
                        item.FormOfPayment = new Services.Models.Payment.FormOfPayment
                        {
                            Description = receipt.FormOfPayment?.Description,
                            Guid = receipt.FormOfPayment?.Guid ?? Guid.NewGuid(),
                            Type = receipt.FormOfPayment?.Type,
                            Active = receipt.FormOfPayment?.Active ?? false
                        };
                    }
                }

                // Every input receipt produces one output item, including receipts without a
                // category.
                list.Add(item);
            }

            return list;
        }

        #endregion

        #endregion
    }
}
