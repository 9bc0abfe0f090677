/*
 * An exchange rate for one currency code, with its description.
 */
namespace ValdaDor.Mobile.Services.Models.Master
{
    public class MasterExchangeRate
    {
        public string CurrencyCode { get; set; }
        public string Description { get; set; }
        public decimal Rate { get; set; }
    }
}
