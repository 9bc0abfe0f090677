/*
 * One received forex entry: a total including tax, the matching foreign currency amount and its
 * currency code, all bindable, with zero amounts and an empty code by default.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary
{
	public class ForexReceived : BindableBase
	{
		private decimal _totalAmountIncTax = 0.00M;
		public decimal TotalAmountIncTax
		{
			get => _totalAmountIncTax;
			set => SetProperty(ref _totalAmountIncTax, value);
		}

		private decimal _foreignCurrencyAmount = 0.00M;
		public decimal ForeignCurrencyAmount
		{
			get => _foreignCurrencyAmount;
			set => SetProperty(ref _foreignCurrencyAmount, value);
		}

		private string _currencyCode = "";
		public string CurrencyCode
		{
			get => _currencyCode;
			set => SetProperty(ref _currencyCode, value);
		}
	}
}
