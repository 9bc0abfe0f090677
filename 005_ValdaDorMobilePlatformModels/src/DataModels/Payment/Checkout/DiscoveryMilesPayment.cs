/*
 * Bindable miles payment with miles used, amount and conversion rate; each is stored as set, and
 * no conversion between miles and amount is computed here.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Payment.Checkout
{
	public class DiscoveryMilesPayment : BindableBase
	{
		private int _milesUsed = 0;
		public int MilesUsed
		{
			get => _milesUsed;
			set => SetProperty(ref _milesUsed, value);
		}

		private decimal _amount = 0.00M;
		public decimal Amount
		{
			get => _amount;
			set => SetProperty(ref _amount, value);
		}

		private decimal _conversionRate = 0.00M;
		public decimal ConversionRate
		{
			get => _conversionRate;
			set => SetProperty(ref _conversionRate, value);
		}
	}
}
