/*
 * Expense claim cart built on the generic cart, with expense items, OCR attachments, claim
 * permissions and a card reconciliation flag. It is either created empty with fresh permissions or
 * copied from an existing generic cart with permissions passed in separately.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType
{
    public class ExpenseCart : Cart<ExpenseCartItem, AttachmentOcr>
    {
        private ClaimPermissions _permissions;

        private bool _isCardReconClaim;

        /// <summary>
        /// Permissions starts as a new ClaimPermissions so a blank claim never exposes null
        /// permissions.
        /// </summary>
        public ExpenseCart()
        {
            _permissions = new ClaimPermissions();
        }

        /// <summary>
        /// Copies the listed members from cart one by one; a null cart throws on the first read,
        /// IsCardReconClaim is not taken from it and stays false, and permissions is stored as
        /// passed, null included.
        /// </summary>
        public ExpenseCart(Cart<ExpenseCartItem, AttachmentOcr> cart, ClaimPermissions permissions)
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
            Total = cart.Total;

            Permissions = permissions;
            _permissions = permissions;
        }

        public ClaimPermissions Permissions
        {
            get => _permissions;
            set => SetProperty(ref _permissions, value);
        }

        public bool IsCardReconClaim
        {
            get => _isCardReconClaim;
            set => SetProperty(ref _isCardReconClaim, value);
        }
    }
}
