/*
 * Builds an expense claim from a generic cart of expense items with OCR attachment details, adding
 * the claim permissions and a card-reconciliation flag to the copied cart data.
 */
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.Base;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Permissions;

namespace ValdaDor.Mobile.Services.Models.Cart.CartType
{
    public class ExpenseCart : Cart<ExpenseCartItem, FileAttachmentOcrDetail>
    {
        /// <summary>
        /// The parameterless constructor leaves every property at its default, for callers or
        /// serializers that fill it in afterwards.
        /// </summary>
        public ExpenseCart() { }

        /// <summary>
        /// Copies each listed property from the given cart onto this one, then stores the
        /// permissions and flag; a base property left out of this list keeps its default here.
        /// </summary>
        public ExpenseCart(Cart<ExpenseCartItem, FileAttachmentOcrDetail> cart, ClaimPermissions permissions, bool isCardReconClaim)
        {
            Id = cart.Id;
            Guid = cart.Guid;
            Name = cart.Name;
            Reference = cart.Reference;
            Locality = cart.Locality;
            Currency = cart.Currency;
            Locality = cart.Locality;
            User = cart.User;
            BusinessUnit = cart.BusinessUnit;
            DefaultAllocationSplit = cart.DefaultAllocationSplit;
            SubmittedBy = cart.SubmittedBy;
            Items = cart.Items;
            Status = cart.Status;
            DateCreated = cart.DateCreated;
            LastModified = cart.LastModified;
            ApprovalGuid = cart.ApprovalGuid;

            Permissions = permissions;
            IsCardReconClaim = isCardReconClaim;
        }

        public ClaimPermissions Permissions { get; set; }
        public bool IsCardReconClaim { get; set; }
    }
}
