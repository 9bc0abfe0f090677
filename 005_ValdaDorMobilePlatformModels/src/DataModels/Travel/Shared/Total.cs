/*
 * Stores an amount excluding tax, the tax, the amount including tax, and a currency code. The
 * three amounts are set independently, and nothing here checks that TotalExcl plus Tax equals
 * TotalIncl.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class Total : BindableBase
	{
		private decimal _totalExcl;
		public decimal TotalExcl
		{
			get => _totalExcl;
			set => SetProperty(ref _totalExcl, value);
		}

		private decimal _tax;
		public decimal Tax
		{
			get => _tax;
			set => SetProperty(ref _tax, value);
		}

		private decimal _totalIncl;
		public decimal TotalIncl
		{
			get => _totalIncl;
			set => SetProperty(ref _totalIncl, value);
		}

		private string _currencyCode = "";
		public string CurrencyCode
		{
			get => _currencyCode;
			set => SetProperty(ref _currencyCode, value);
		}
	}
}
