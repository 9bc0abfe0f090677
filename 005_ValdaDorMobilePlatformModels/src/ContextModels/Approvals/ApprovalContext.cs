using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals;
using System.Collections.ObjectModel;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Approvals
{
	/// <summary>
	/// Holds approvals for listing and search; nothing to validate.
	/// </summary>
	public class ApprovalContext : BaseModelContext
	{
		public override void AddValidations()
		{

		}

		public override bool Validate()
		{
			return true;
		}

		/// <summary>
		/// Nothing fills AllApprovals: each tab searches its own ApprovalList. FilteredApprovalList
		/// shows the subset matching SearchTerm, which the tab filters, not this context.
		/// </summary>
		public ObservableCollection<Approval> AllApprovals = new ObservableCollection<Approval>();
		public ObservableCollection<Approval> ApprovalList = new ObservableCollection<Approval>();
		public ObservableCollection<Approval> FilteredApprovalList = new ObservableCollection<Approval>();
		/// <summary>
		/// Empty rather than null, so string calls on it do not throw.
		/// </summary>
		public string SearchTerm = "";
	}
}
