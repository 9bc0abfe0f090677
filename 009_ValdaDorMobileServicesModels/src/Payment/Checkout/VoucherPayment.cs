/*
 * The part of a checkout paid with a voucher, named by its voucher, draw winner and voucher amount
 * guids.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Payment.Checkout
{
    public class VoucherPayment
    {
        public Guid VoucherGuid { get; set; }
        public Guid DrawWinnerGuid { get; set; }
        public Guid VoucherAmountGuid { get; set; }
        public decimal Amount { get; set; }
    }
}
