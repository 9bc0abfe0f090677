/*
 * Bindable holder for card, miles and voucher payments, any of which may be null. The constructors
 * cover no payment, card only, miles only, card with miles, and voucher only; each field a
 * constructor is not given is set to null.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Payment.Checkout
{
	public class FormsOfPayment : BindableBase
	{
		private CardPayment _card;
		private DiscoveryMilesPayment _discoveryMiles;
		private VoucherPayment _voucher;
		public FormsOfPayment()
		{
			this._card = null;
			this._discoveryMiles = null;
			this._voucher = null;
		}
		public FormsOfPayment(CardPayment card)
		{
			this._card = card;
			this._discoveryMiles = null;
			this._voucher = null;
		}
		public FormsOfPayment(DiscoveryMilesPayment discoveryMiles)
		{
			this._card = null;
			this._discoveryMiles = discoveryMiles;
			this._voucher = null;
		}
		public FormsOfPayment(CardPayment card, DiscoveryMilesPayment discoveryMiles)
		{
			this._card = card;
			this._discoveryMiles = discoveryMiles;
			this._voucher = null;
		}

		public FormsOfPayment(VoucherPayment voucher)
		{
			this._card = null;
			this._discoveryMiles = null;
			this._voucher = voucher;
		}

		/// <summary>
		/// The setters allow any combination, including ones no constructor builds, and raise
		/// PropertyChanged on change.
		/// </summary>
		public CardPayment Card
		{
			get => _card;
			set => SetProperty(ref _card, value);
		}

		public DiscoveryMilesPayment DiscoveryMiles
		{
			get => _discoveryMiles;
			set => SetProperty(ref _discoveryMiles, value);
		}
		public VoucherPayment Voucher
		{
			get => _voucher;
			set => SetProperty(ref _voucher, value);
		}
	}
}
