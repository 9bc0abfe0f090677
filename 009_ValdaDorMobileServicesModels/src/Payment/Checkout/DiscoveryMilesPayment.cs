/*
 * The part of a checkout paid with miles, with its amount and conversion rate.
 */
namespace ValdaDor.Mobile.Services.Models.Payment.Checkout
{
    public class DiscoveryMilesPayment
    {
        public int MilesUsed { get; set; }
        public decimal Amount { get; set; }
        public decimal ConversionRate { get; set; }
    }
}
