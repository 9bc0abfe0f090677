/*
 * Extends SettlementCard with a card verification code and a business unit id, both raising change
 * notifications like the inherited properties.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Payment
{
    public class SecureSettlementCard : SettlementCard
    {
        private string _cvc = "";
        private int _businessUnitId = -1;
        
        public string Cvc
        {
            get => _cvc;
            set => SetProperty(ref _cvc, value);
        }
        
        public int BusinessUnitId
        {
            get => _businessUnitId;
            set => SetProperty(ref _businessUnitId, value);
        }
    }
}
