/*
 * Extends the base claim summary with a line-item count and a total due, both bindable and
 * starting at zero.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary
{
	public class ExpenseClaimSummary : BaseClaimSummary
	{
		private int _totalLineItems = 0;
		public int TotalLineItems
		{
			get { return _totalLineItems; }
			set { SetProperty(ref _totalLineItems, value); }
		}

		private decimal _totalDue = 0.00M;
		public decimal TotalDue
		{
			get { return _totalDue; }
			set { SetProperty(ref _totalDue, value); }
		}
	}
}
