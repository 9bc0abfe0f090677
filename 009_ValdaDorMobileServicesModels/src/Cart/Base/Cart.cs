/*
 * Shared shape for carts: identity, naming, locality, currency, the owning user and business unit,
 * a default cost center split, the item list, status, approval guid, total and timestamps. User,
 * DefaultAllocationSplit, Items and BusinessUnit start as new instances, while Status and Total
 * start as null.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Cart.Base
{
    /// <summary>
    /// The item type must be a CartItem over the same attachment type as the cart, so a cart's
    /// items and their attachments agree. Both type arguments need parameterless constructors.
    /// </summary>
    public abstract class Cart<TCartItemType, TAttachmentType> 
        where TCartItemType: CartItem<TAttachmentType>, new()
        where TAttachmentType: FileAttachmentDetail, new()
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Reference { get; set; }
        public Enums.Locality Locality { get; set; }
        public string Currency { get; set; }
        public UserExtraDetail User { get; set; } = new UserExtraDetail();
        public string SubmittedBy { get; set; }
        public List<CostCenterAllocation> DefaultAllocationSplit { get; set; } = new List<CostCenterAllocation>();
        public List<TCartItemType> Items { get; set; } = new List<TCartItemType>();
        public Shared.Status<CartStatusType> Status { get; set; }
        public Guid ApprovalGuid { get; set; }
        public Total Total { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastModified { get; set; }
        public BusinessUnit BusinessUnit { get; set; } = new BusinessUnit();

    }
}
