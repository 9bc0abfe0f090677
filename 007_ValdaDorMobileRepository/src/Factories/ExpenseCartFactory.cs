/*
 * Turns the app's claim context models into service-layer ExpenseCart objects, each populated cart
 * carrying a single expense item. GetExpenseCart builds a brand-new cart from a NewClaimContext,
 * while GetExpenseCartWithNewItem and GetExpenseCartWithUpdateItem rebuild the header of an
 * existing cart held in claimContext.Cart. All three compute the cost center allocations first and
 * pass them into mapExpenseCartItem, which calls mapAttachments and mapExpenseCategory for the
 * item's nested parts. When the input that decides the case is null, an empty ExpenseCart or
 * ExpenseCartItem is returned instead of a mapped one. The only state is the injected file
 * manager, which mapAttachments uses to read attachment files into byte arrays.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Claims;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.NewClaim;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Expense.Trip;
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.Permissions;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Repository.Factories
{
    /// <summary>
    /// TAttachmentType must derive from Attachment, because mapAttachments reads its FileType,
    /// LocalPath, CleanName, Extension, MimeType and TypeId to build each uploaded file entry.
    /// </summary>
    public class ExpenseCartFactory<TAttachmentType> where TAttachmentType : Attachment, new()
    {
        /// <summary>
        /// Used only by mapAttachments, to open each attachment's local file and read its full
        /// contents into memory.
        /// </summary>
        private readonly IFileManager _fileManager;

        public ExpenseCartFactory(
            IFileManager fileManager
        )
        {
            _fileManager = fileManager;
        }

        /// <summary>
        /// Builds a cart for a claim that has no server cart yet, so the header uses fixed values:
        /// Id -1, Guid.Empty, currency "ZAR", Local locality, an empty Reference and an Open
        /// status. User fields come from LoggedInUser; without one, Id is 0, the name and email are
        /// null and the Guid is a fresh random one on every call. BusinessUnit follows the same
        /// fallback. Permissions are copied from claimContext.Cart when it exists; otherwise a
        /// default ClaimPermissions is used.
        /// </summary>
        public ExpenseCart GetExpenseCart(NewClaimContext newClaimContext, ExpenseClaimContext claimContext, ObservableCollection<TAttachmentType> attachments)
        {
            // The allocations are mapped once, and the same list becomes both the cart's
            // DefaultAllocationSplit and the item's CostCenterAllocations. The null check is
            // needed because mapCostCenterAllocations calls Select, which throws on a null source.
            var costCenterAllocations = newClaimContext.CostCenters.Value == null ? null : mapCostCenterAllocations(newClaimContext.CostCenters.Value);

            // A null CostCenters value yields a bare ExpenseCart with none of the fields below
            // set, so callers cannot tell it apart from a cart that was never built.
            return newClaimContext.CostCenters.Value == null
            ? new ExpenseCart()
            : new ExpenseCart
            {
                Id = -1,
                Guid = Guid.Empty,
                Currency = "ZAR",
                Locality = TravelEnumConversion.LocalityToService(Platform.Models.Enums.Locality.Local),
                Name = newClaimContext.Name.Value,
                Reference = "",
                User = new UserExtraDetail
                {
                    Id = newClaimContext.LoggedInUser?.User.Id ?? 0,
                    Guid = newClaimContext.LoggedInUser?.User.UserGuid ?? Guid.NewGuid(),
                    Name = newClaimContext.LoggedInUser?.User.FullName,
                    EmailAddress = newClaimContext.LoggedInUser?.User.EmailAddress,
                    EmployeeNumber = "",
                    JobTitle = "",
                    MobileNumber = ""
                },
                Status = new Status<CartStatusType>
                {
                    Type = CartStatusType.Open,
                    Description = "Open",
                },
                BusinessUnit = new BusinessUnit
                {
                    Id = newClaimContext.BusinessUnit.Value?.Id ?? 0,
                    Guid = newClaimContext.BusinessUnit.Value?.Guid ?? Guid.NewGuid(),
                    Name = newClaimContext.BusinessUnit.Value?.Name
                },
                DateCreated = DateTime.Now,
                LastModified = DateTime.Now,
                SubmittedBy = newClaimContext.LoggedInUser?.User.FullName,
                DefaultAllocationSplit = costCenterAllocations,
                Items = new List<ExpenseCartItem>
                {
                    mapExpenseCartItem(claimContext, costCenterAllocations, attachments)
                },
                Permissions = claimContext.Cart == null ? new ClaimPermissions() : new ClaimPermissions
                {
                    HasCloseAccess = claimContext.Cart.Permissions.HasCloseAccess,
                    HasExpenseReport = claimContext.Cart.Permissions.HasExpenseReport,
                    HasFinanceAccess = claimContext.Cart.Permissions.HasFinanceAccess,
                    HasOpenAccess = claimContext.Cart.Permissions.HasOpenAccess,
                    HasReportsAccess = claimContext.Cart.Permissions.HasReportsAccess,
                    ShowAddAdvance = claimContext.Cart.Permissions.ShowAddAdvance,
                    ShowCorporateCard = claimContext.Cart.Permissions.ShowCorporateCard,
                    ShowSubsistenceAllowance = claimContext.Cart.Permissions.ShowSubsistenceAllowance,
                    HasAuditLogAccess = claimContext.Cart.Permissions.HasAuditLogAccess,
                    HasFinanceUpdateAccess = claimContext.Cart.Permissions.HasFinanceUpdateAccess,
                    HasFundsReturnedAccess = claimContext.Cart.Permissions.HasFundsReturnedAccess,
                    HasReceiptReportAccess = claimContext.Cart.Permissions.HasReceiptReportAccess,
                    IsAutoPaymentsEnabled = claimContext.Cart.Permissions.IsAutoPaymentsEnabled,
                    IsBatchPaymentsEnabled = claimContext.Cart.Permissions.IsBatchPaymentsEnabled,
                    IsManualPaymentsEnabled = claimContext.Cart.Permissions.IsManualPaymentsEnabled,
                    HasFundsReturnedUpdateAccess = claimContext.Cart.Permissions.HasFundsReturnedUpdateAccess
                }
            };
        }

        /// <summary>
        /// Rebuilds the header of the existing claimContext.Cart, keeping its Id, Guid, currency,
        /// name and reference, and adds the single item mapped from the same context. Dates fall
        /// back to DateTime.Now when missing. The status is converted by name: a platform status
        /// whose Type is named Open becomes CartStatusType.Open. Enum.Parse throws if Status is
        /// null or the name has no match. Permissions are read without a null check, so the cart
        /// must carry them.
        /// </summary>
        public ExpenseCart GetExpenseCartWithNewItem(ExpenseClaimContext claimContext, ObservableCollection<TAttachmentType> attachments)
        {
            // This runs before the Cart null check below, so a null CostCenterAllocations throws
            // even in the case that would otherwise return an empty cart.
            var costCenterAllocations = mapCostCenterAllocations(claimContext.CostCenterAllocations);

            // A missing Cart yields a bare ExpenseCart with no items, so nothing from the context
            // reaches the service in that case.
            return claimContext.Cart == null
            ? new ExpenseCart()
            : new ExpenseCart
            {
                Id = claimContext.Cart.Id,
                Guid = claimContext.Cart.Guid,
                Currency = claimContext.Cart.Currency,
                Locality = TravelEnumConversion.LocalityToService(claimContext.Cart.Locality),
                Name = claimContext.Cart.Name,
                Reference = claimContext.Cart.Reference,
                User = new UserExtraDetail
                {
                    Id = claimContext.Cart.User?.Id ?? 0,
                    Guid = claimContext.Cart.User?.Guid ?? Guid.NewGuid(),
                    Name = claimContext.Cart.User?.Name,
                    EmailAddress = claimContext.Cart.User?.EmailAddress,
                    EmployeeNumber = claimContext.Cart.User?.EmployeeNumber,
                    JobTitle = claimContext.Cart.User?.JobTitle,
                    MobileNumber = claimContext.Cart.User?.MobileNumber
                },
                Status = new Status<CartStatusType>
                {
                    Type = (CartStatusType)Enum.Parse(typeof(CartStatusType), claimContext.Cart.Status?.Type.ToString()),
                    Description = claimContext.Cart.Status?.Description,
                    Colour = claimContext.Cart.Status?.Colour,
                },
                BusinessUnit = new BusinessUnit
                {
                    Id = claimContext.Cart.BusinessUnit?.Id ?? 0,
                    Guid = claimContext.Cart.BusinessUnit?.Guid ?? Guid.NewGuid(),
                    Name = claimContext.Cart.BusinessUnit?.Name
                },
                DateCreated = claimContext.Cart.DateCreated ?? DateTime.Now,
                LastModified = claimContext.Cart.LastModified ?? DateTime.Now,
                SubmittedBy = claimContext.Cart.SubmittedBy,
                DefaultAllocationSplit = costCenterAllocations,
                Items = new List<ExpenseCartItem>
                {
                    mapExpenseCartItem(claimContext, costCenterAllocations, attachments)
                },
                Permissions = new ClaimPermissions
                {
                    HasCloseAccess = claimContext.Cart.Permissions.HasCloseAccess,
                    HasExpenseReport = claimContext.Cart.Permissions.HasExpenseReport,
                    HasFinanceAccess = claimContext.Cart.Permissions.HasFinanceAccess,
                    HasOpenAccess = claimContext.Cart.Permissions.HasOpenAccess,
                    HasReportsAccess = claimContext.Cart.Permissions.HasReportsAccess,
                    ShowAddAdvance = claimContext.Cart.Permissions.ShowAddAdvance,
                    ShowCorporateCard = claimContext.Cart.Permissions.ShowCorporateCard,
                    ShowSubsistenceAllowance = claimContext.Cart.Permissions.ShowSubsistenceAllowance,
                    HasAuditLogAccess = claimContext.Cart.Permissions.HasAuditLogAccess,
                    HasFinanceUpdateAccess = claimContext.Cart.Permissions.HasFinanceUpdateAccess,
                    HasFundsReturnedAccess = claimContext.Cart.Permissions.HasFundsReturnedAccess,
                    HasReceiptReportAccess = claimContext.Cart.Permissions.HasReceiptReportAccess,
                    IsAutoPaymentsEnabled = claimContext.Cart.Permissions.IsAutoPaymentsEnabled,
                    IsBatchPaymentsEnabled = claimContext.Cart.Permissions.IsBatchPaymentsEnabled,
                    IsManualPaymentsEnabled = claimContext.Cart.Permissions.IsManualPaymentsEnabled,
                    HasFundsReturnedUpdateAccess = claimContext.Cart.Permissions.HasFundsReturnedUpdateAccess
                }
            };
        }

        /// <summary>
        /// Produces exactly the same cart as GetExpenseCartWithNewItem, field for field, including
        /// the single mapped item and the by-name status conversion. Any change to one mapping has
        /// to be made in the other as well, or new and updated items will be sent differently.
        /// </summary>
        public ExpenseCart GetExpenseCartWithUpdateItem(ExpenseClaimContext claimContext, ObservableCollection<TAttachmentType> attachments)
        {
            // As in GetExpenseCartWithNewItem, this mapping runs before the Cart null check and
            // requires a non-null CostCenterAllocations.
            var costCenterAllocations = mapCostCenterAllocations(claimContext.CostCenterAllocations);

            // The null-cart result is an empty ExpenseCart, so the item and attachments are never
            // read in that case.
            return claimContext.Cart == null
            ? new ExpenseCart()
            : new ExpenseCart
            {
                Id = claimContext.Cart.Id,
                Guid = claimContext.Cart.Guid,
                Currency = claimContext.Cart.Currency,
                Locality = TravelEnumConversion.LocalityToService(claimContext.Cart.Locality),
                Name = claimContext.Cart.Name,
                Reference = claimContext.Cart.Reference,
                User = new UserExtraDetail
                {
                    Id = claimContext.Cart.User?.Id ?? 0,
                    Guid = claimContext.Cart.User?.Guid ?? Guid.NewGuid(),
                    Name = claimContext.Cart.User?.Name,
                    EmailAddress = claimContext.Cart.User?.EmailAddress,
                    EmployeeNumber = claimContext.Cart.User?.EmployeeNumber,
                    JobTitle = claimContext.Cart.User?.JobTitle,
                    MobileNumber = claimContext.Cart.User?.MobileNumber
                },
                Status = new Status<CartStatusType>
                {
                    Type = (CartStatusType)Enum.Parse(typeof(CartStatusType), claimContext.Cart.Status?.Type.ToString()),
                    Description = claimContext.Cart.Status?.Description,
                    Colour = claimContext.Cart.Status?.Colour,
                },
                BusinessUnit = new BusinessUnit
                {
                    Id = claimContext.Cart.BusinessUnit?.Id ?? 0,
                    Guid = claimContext.Cart.BusinessUnit?.Guid ?? Guid.NewGuid(),
                    Name = claimContext.Cart.BusinessUnit?.Name
                },
                DateCreated = claimContext.Cart.DateCreated ?? DateTime.Now,
                LastModified = claimContext.Cart.LastModified ?? DateTime.Now,
                SubmittedBy = claimContext.Cart.SubmittedBy,
                DefaultAllocationSplit = costCenterAllocations,
                Items = new List<ExpenseCartItem>
                {
                    mapExpenseCartItem(claimContext, costCenterAllocations, attachments)
                },
                Permissions = new ClaimPermissions
                {
                    HasCloseAccess = claimContext.Cart.Permissions.HasCloseAccess,
                    HasExpenseReport = claimContext.Cart.Permissions.HasExpenseReport,
                    HasFinanceAccess = claimContext.Cart.Permissions.HasFinanceAccess,
                    HasOpenAccess = claimContext.Cart.Permissions.HasOpenAccess,
                    HasReportsAccess = claimContext.Cart.Permissions.HasReportsAccess,
                    ShowAddAdvance = claimContext.Cart.Permissions.ShowAddAdvance,
                    ShowCorporateCard = claimContext.Cart.Permissions.ShowCorporateCard,
                    ShowSubsistenceAllowance = claimContext.Cart.Permissions.ShowSubsistenceAllowance,
                    HasAuditLogAccess = claimContext.Cart.Permissions.HasAuditLogAccess,
                    HasFinanceUpdateAccess = claimContext.Cart.Permissions.HasFinanceUpdateAccess,
                    HasFundsReturnedAccess = claimContext.Cart.Permissions.HasFundsReturnedAccess,
                    HasReceiptReportAccess = claimContext.Cart.Permissions.HasReceiptReportAccess,
                    IsAutoPaymentsEnabled = claimContext.Cart.Permissions.IsAutoPaymentsEnabled,
                    IsBatchPaymentsEnabled = claimContext.Cart.Permissions.IsBatchPaymentsEnabled,
                    IsManualPaymentsEnabled = claimContext.Cart.Permissions.IsManualPaymentsEnabled,
                    HasFundsReturnedUpdateAccess = claimContext.Cart.Permissions.HasFundsReturnedUpdateAccess
                }
            };
        }

        /// <summary>
        /// Maps the context's form fields to one cart item, or returns an empty item when no
        /// expense category is chosen. Without a sector, the sector type is 0. Without a currency,
        /// the item uses "ZAR" and rate 1.00. A foreign amount of 0 is sent as null.
        /// ForeignUnitRateIncl is foreign amount × rate ÷ quantity, and only when all three are
        /// above zero: 100 × 18.5 ÷ 2 gives 925. Otherwise it is null. A null currency makes the
        /// rate comparison false, so the multiplication is skipped. The item status uses Enum.Parse
        /// by name and throws if Status is null.
        /// </summary>
        private ExpenseCartItem mapExpenseCartItem(ExpenseClaimContext x, List<CostCenterAllocation> costCenterAllocations, ObservableCollection<TAttachmentType> attachments)
        {
            // The category check guards mapExpenseCategory, which dereferences its argument
            // straight away and would throw on null.
            return x.ExpenseCategory.Value == null
            ? new ExpenseCartItem()
            : new ExpenseCartItem
            {
                CostCenterAllocations = costCenterAllocations,
                Attachments = mapAttachments(attachments),
                Category = mapExpenseCategory(x.ExpenseCategory.Value),
                Quantity = x.Quantity.Value,
                Reason = x.Reason.Value,
                Sector = new Sector
                {
                    Type = x.Sector == null
                    ? 0
                    : x.Sector.Type.SectorTypeFromData(),
                    Description = x.Sector?.Name
                },
                Status = new Status<CartItemStatusType>
                {
                    Type = (CartItemStatusType)Enum.Parse(typeof(CartItemStatusType), x.Status?.Type.ToString()),
                    Description = x.Status?.Description,
                    Colour = x.Status?.Colour,
                },
                CurrencyCode = x.Currency.Value?.CurrencyCode ?? "ZAR",
                DateCreated = x.Cart?.DateCreated ?? DateTime.Now,
                ForeignCurrencyAmount = x.ForeignAmount.Value == 0
                ? null
                : x.ForeignAmount.Value,
                InvoiceNo = x.InvoiceNo.Value,
                ItemNumber = x.ItemNumber,
                LastModified = x.Cart?.LastModified ?? DateTime.Now,
                LocalAmount = x.LocalAmount.Value,
                SegmentGuid = x.SegmentGuid,
                SlipDate = x.SlipDate.Value ?? DateTime.Now,
                SupplierName = x.SupplierName.Value,
                AppliedExchangeRate = x.Currency.Value?.Rate ?? 1.00M,
                ForeignCurrencyCode = x.Currency.Value?.CurrencyCode ?? "ZAR",
                FormOfPayment = new Services.Models.Payment.FormOfPayment
                {
                    Description = x.FormOfPayment.Value?.Description,
                    Guid = x.FormOfPayment.Value?.Guid ?? Guid.NewGuid(),
                    Type = x.FormOfPayment.Value?.Type,
                    Active = x.FormOfPayment.Value?.Active ?? false
                },
                LinkedTrip = x.LinkedTrip.Value == null
                ? null
                : new ExpenseLinkedTrip
                {
                    TripReference = x.LinkedTrip.Value.TripReference,
                    DateFrom = x.LinkedTrip.Value.DateFrom,
                    DateTo = x.LinkedTrip.Value.DateTo,
                    Name = x.LinkedTrip.Value.Name,
                },
                NoReceiptReason = x.NoReceiptReason.Value,
                DuplicateReceiptReason = x.DuplicateReceiptReason.Value,
                ForeignUnitRateIncl = x.ForeignAmount.Value > 0 && x.Currency.Value?.Rate > 0 && x.Quantity.Value > 0
                ? x.ForeignAmount.Value * x.Currency.Value.Rate / x.Quantity.Value
                : null
            };
        }

        /// <summary>
        /// Collects the real attachments with their file contents for upload. Entries typed
        /// NotAttachment are dropped, and so are entries without a LocalPath, so nothing is read
        /// from disk for them. Every kept entry is labelled with reason "Pending" and OCR status
        /// Successful, whatever its actual state.
        /// </summary>
        private List<FileAttachmentOcrDetail> mapAttachments(ObservableCollection<TAttachmentType> attachments)
        {
            // Starts empty, so a collection with no usable files yields an empty list rather than
            // null.
            var returnAttachments = new List<FileAttachmentOcrDetail>();

            // The filter drops entries typed NotAttachment, so they never reach the file manager.
            // A null attachments collection throws here, because Where does not accept a null
            // source.
            foreach (var x in attachments.Where(x => x.FileType != AttachmentFileType.NotAttachment))
            {
                // Entries without a local path are skipped silently, so a file that exists only on
                // the server is not included in the result.
                if (x.LocalPath != null)
                {
                    // The stream opened here is read to the end by ReadStreamFully in the
                    // initializer below.
                    var fileStream = _fileManager.ReadFileFromPath(x.LocalPath);

                    // Each field is copied from the attachment, except FileBytes, which holds the
                    // whole file read into memory. Large files therefore add their full size to
                    // the request.
                    var tempAttachment = new FileAttachmentOcrDetail
                    {
                        Id = x.Id,
                        Guid = x.Guid,
                        FileBytes = _fileManager.ReadStreamFully(fileStream),
                        FileName = x.CleanName,
                        FileExt = x.Extension,
                        MimeType = x.MimeType,
                        TypeId = x.TypeId,
                        Reason = "Pending",
                        Status = Services.Models.Enums.OcrStatusType.Successful,
                    };

                    // Entries are added in the same order as the filtered input, so the output
                    // keeps the collection's order.
                    returnAttachments.Add(tempAttachment);
                }
            }

            // The caller assigns this list directly to the item's Attachments.
            return returnAttachments;
        }

        /// <summary>
        /// Converts platform allocations to service allocations one for one, copying the code,
        /// name, note, amount, percentage, cart id and item number.
        /// </summary>
        private List<CostCenterAllocation> mapCostCenterAllocations(IEnumerable<Platform.Models.DataModels.Shared.CostCenterAllocation> costCenterAllocations)
        {
            // A null element maps to a null element rather than being dropped, so the result has
            // the same length and positions as the input. Three inputs with the middle one null
            // give three outputs with the middle one null.
            var costCenterAllocationResult = costCenterAllocations.Select(x => x != null
                ? new CostCenterAllocation
                {
                    Id = x.Id,
                    Code = x.Code,
                    Name = x.Name,
                    Note = x.Note,
                    Amount = x.Amount,
                    Percentage = x.Percentage,
                    CartId = x.CartId,
                    ItemNumber = x.ItemNumber
                }
                : null)
            .ToList();

            // A new list is returned on each call, but both the cart and its item point to this
            // one list, so editing one changes the other.
            return costCenterAllocationResult;
        }

        /// <summary>
        /// Copies a platform category, with its rules, into the service model. Instruction,
        /// Quantity and AdditionalFields are read without null checks, so each must be present on
        /// the input.
        /// </summary>
        private Services.Models.Category.ExpenseCategoryRules mapExpenseCategory(ValdaDor.Mobile.Platform.Models.DataModels.Category.ExpenseCategoryRules categoryRules)
        {
            // Each additional field's Type is converted by enum name to InputFieldType, and
            // Enum.Parse throws if the name does not exist there. Field order and the required and
            // visible flags are copied unchanged, so any sorting is left to the consumer.
            var returnCategory = new Services.Models.Category.ExpenseCategoryRules
            {
                Code = categoryRules.Code,
                Description = categoryRules.Description,
                Group = categoryRules.Group,
                Id = categoryRules.Id,
                Instruction = new Services.Models.Category.SpecialInstruction
                {
                    Accepted = categoryRules.Instruction.Accepted,
                    Description = categoryRules.Instruction.Description,
                    ShowCheckbox = categoryRules.Instruction.ShowCheckbox
                },
                Quantity = new Services.Models.Category.Quantity
                {
                    Description = categoryRules.Quantity.Description,
                    Rate = categoryRules.Quantity.Rate,
                    CurrencyCode = categoryRules.Quantity.CurrencyCode
                },
                AdditionalFields = categoryRules.AdditionalFields.Select(a =>
                new Services.Models.Category.AdditionalField
                {
                    Id = a.Id,
                    Placeholder = a.Placeholder,
                    Type = (Services.Models.Enums.InputFieldType)Enum.Parse(typeof(Services.Models.Enums.InputFieldType), a.Type.ToString()),
                    Value = a.Value,
                    Code = a.Code,
                    DateValue = a.DateValue,
                    FieldOrder = a.FieldOrder,
                    IsRequired = a.IsRequired,
                    ShowField = a.ShowField
                }).ToList(),
                AlwaysAudit = categoryRules.AlwaysAudit,
                AttachmentRequired = categoryRules.AttachmentRequired,
                AuditValue = categoryRules.AuditValue,
                MaxValue = categoryRules.MaxValue,
                ShowReason = categoryRules.ShowReason,
                ShowSupplier = categoryRules.ShowSupplier,
                ShowInvoiceNo = categoryRules.ShowInvoiceNo
            };

            // The returned object is newly built, so later changes to the platform category do not
            // affect it, apart from any reference-type values copied across.
            return returnCategory;
        }
    }
}
