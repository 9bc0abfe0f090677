/*
 * Pairs the forms of payment with the corporate settlement card used for payment.
 */
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.Payment.Checkout;

namespace ValdaDor.Mobile.Services.Models.Travel.Shared
{
    public class PaymentDetails
    {
        public FormsOfPayment FormsOfPayment { get; set; }
        public SettlementCard CorporateSettlementCard { get; set; }
    }
}
