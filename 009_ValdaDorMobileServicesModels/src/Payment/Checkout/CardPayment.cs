/*
 * The card part of a checkout payment: the card's guid, id and number, an optional expiry month
 * and year, the amount, and its 3-D Secure data.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Payment.Checkout
{
    public class CardPayment
    {
        public Guid? CardGuid { get; set; }
        public string DiscoveryCardId { get; set; }
        public string CardNumber { get; set; }
        public int? ExpiryMonth { get; set; }
        public int? ExpiryYear { get; set; }
        public decimal Amount { get; set; }
        public Secure3D Secure3D { get; set; }
    }
}
