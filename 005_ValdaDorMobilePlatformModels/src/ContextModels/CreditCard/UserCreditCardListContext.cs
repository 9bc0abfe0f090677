/*
 * Holds a bindable list of CreditCard records with no rules; AddValidations does nothing and
 * Validate always returns true.
 */
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using System.Collections.ObjectModel;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.CreditCard
{
	public class UserCreditCardListContext : BaseModelContext
	{
		public override void AddValidations()
		{

		}

		public override bool Validate()
		{
			return true;
		}

		public ObservableCollection<DataModels.CreditCard.CreditCard> CreditCardList = new ObservableCollection<DataModels.CreditCard.CreditCard>();
	}
}
