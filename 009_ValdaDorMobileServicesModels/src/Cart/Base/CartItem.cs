/*
 * Common fields for every cart line: item number, quantity, segment guid, sector, status, cost
 * center allocations, timestamps and typed attachments.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Services.Models.Cart.Base
{
    public abstract class CartItem<TAttachmentType> where TAttachmentType : FileAttachmentDetail, new()
    {
        public short ItemNumber { get; set; }
        public decimal Quantity { get; set; }
        public Guid SegmentGuid { get; set; }
        public Sector Sector { get; set; }
        public Status<CartItemStatusType> Status { get; set; }
        /// <summary>
        /// Starts as null, unlike Attachments, so code that reads the allocations must check for
        /// null before using them.
        /// </summary>
        public List<CostCenterAllocation> CostCenterAllocations { get; set; } = null;
        public DateTime DateCreated { get; set; }
        public DateTime LastModified { get; set; }
        public List<TAttachmentType> Attachments { get; set; } = new List<TAttachmentType>();
    }
}
