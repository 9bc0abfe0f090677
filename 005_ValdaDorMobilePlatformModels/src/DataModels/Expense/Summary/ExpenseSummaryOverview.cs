/*
 * Groups a total, lists of expense and forex claims, and a summary collection; only Summary is
 * observable, so adding to the two lists raises no notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary
{
	public class ExpenseSummaryOverview
	{
		public SummaryItem Total { get; set; } = new SummaryItem();
		public List<ExpenseClaimSummary> ExpenseClaims { get; set; } = new List<ExpenseClaimSummary>();
		public List<ForexClaimSummary> ForexClaims { get; set; } = new List<ForexClaimSummary>();
		public ObservableCollection<SummaryItem> Summary { get; set; } = new ObservableCollection<SummaryItem>();
	}
}
