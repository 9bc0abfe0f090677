/*
 * The result of a 3-D Secure check on a card payment: transaction id, ECI flag, XID, CAVV, an
 * optional amount and enrolment flags.
 */
namespace ValdaDor.Mobile.Services.Models.Payment.Checkout
{
    public class Secure3D
    {
        public string TransactionId { get; set; }
        public string EciFlag { get; set; }
        public string XId { get; set; }
        public string Cavv { get; set; }
        public decimal? Amount { get; set; }
        public bool Enrolled { get; set; }
        public bool NoSecure3D { get; set; }
    }
}
