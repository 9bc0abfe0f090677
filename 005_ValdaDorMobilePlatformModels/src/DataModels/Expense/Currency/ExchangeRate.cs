/*
 * Holds a single decimal exchange rate value, with no change notification.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Currency
{
	public class ExchangeRate
	{
		public decimal ExchangeRateValue
		{
			get; set;
		}
	}
}
