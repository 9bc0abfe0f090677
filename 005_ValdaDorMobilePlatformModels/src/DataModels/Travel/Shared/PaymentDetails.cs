/*
 * Groups the available forms of payment and the corporate settlement card. Both start as new empty
 * instances, so bindings never see null, and replacing either one raises PropertyChanged.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment.Checkout;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class PaymentDetails : BindableBase
	{
		private FormsOfPayment _formsOfPayment = new FormsOfPayment();
		public FormsOfPayment FormsOfPayment
		{
			get => _formsOfPayment;
			set => SetProperty(ref _formsOfPayment, value);
		}

		private SettlementCard _corporateSettlementCard = new SettlementCard();
		public SettlementCard CorporateSettlementCard
		{
			get => _corporateSettlementCard;
			set => SetProperty(ref _corporateSettlementCard, value);
		}
	}
}
