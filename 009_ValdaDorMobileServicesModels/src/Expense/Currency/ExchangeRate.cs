/*
 * Wraps a single decimal exchange rate value.
 */
namespace ValdaDor.Mobile.Services.Models.Expense.Currency
{
    public class ExchangeRate
    {
        public decimal ExchangeRateValue { get; set; }
    }
}
