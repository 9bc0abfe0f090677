/*
 * Describes a stored payment card: number, holder, expiry, alias, active and default flags, and
 * its group and posting account.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.CreditCard
{
    public class CreditCard
    {
        public Guid Id { get; set; }
        public int CompanyId { get; set; }
        public string Type { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// The expiry month fits in a byte and the year in a short, and neither range is checked
        /// here.
        /// </summary>
        public byte ExpiryMonth { get; set; }
        public short ExpiryYear { get; set; }
        public string HolderName { get; set; } 
        public string Alias { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public int GroupId { get; set; }
        public string PostingAccount { get; set; }
        public int PaymentCardTypeId { get; set; }
    }
}
