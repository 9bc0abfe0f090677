/*
 * Holds the current site message and a bindable list of messages; there are no rules, so
 * AddValidations does nothing and Validate always returns true.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.SiteMessages;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Auth
{
	public class SiteMessageContext : BaseModelContext
	{
		public override void AddValidations()
		{

		}

		public override bool Validate()
		{
			return true;
		}

		public SiteMessage CurrentSiteMessage = new SiteMessage();
		public ObservableCollection<SiteMessage> MessageList = new ObservableCollection<SiteMessage>();
	}
}
