namespace ValdaDor.Mobile.Services.Models.Payment
{
    /// <summary>
    /// A settlement card sent with its security code, for adding a card for one booking.
    /// </summary>
    public class SecureSettlementCard : SettlementCard
    {
        public string Cvc { get; set; }
        public int BusinessUnitId { get; set; }
    }
}
