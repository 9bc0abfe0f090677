/*
 * Groups the card, miles and voucher parts of one checkout payment.
 */
namespace ValdaDor.Mobile.Services.Models.Payment.Checkout
{
    public class FormsOfPayment
    {
        public CardPayment Card { get; set; }
        public DiscoveryMilesPayment DiscoveryMiles { get; set; }
        public VoucherPayment Voucher { get; set; }
    }
}
