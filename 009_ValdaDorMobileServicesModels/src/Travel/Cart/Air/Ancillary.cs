/*
 * An add-on priced through Total and tied to one segment by SegmentGuid and to one traveller by
 * TravellerId. Quantity is a decimal, and OrderTimeStamp is nullable, so it may be absent.
 */
using System;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    public class Ancillary
    {
        public int ItemNumber { get; set; }
        public decimal Quantity { get; set; }
        public Guid SegmentGuid { get; set; }
        public int TravellerId { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public Total Total { get; set; }
        public string OrderNumber { get; set; }
        public DateTime? OrderTimeStamp { get; set; }
    }
}
