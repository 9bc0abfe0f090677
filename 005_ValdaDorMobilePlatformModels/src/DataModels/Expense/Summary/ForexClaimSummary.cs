/*
 * Adds forex amounts and a list of received currency entries to the base claim summary. Each
 * amount is stored exactly as set and starts at zero. Nothing here derives the outstanding amount
 * from the received, returned, expensed or paid amounts, so any relation between them is set by
 * the caller.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary
{
	public class ForexClaimSummary : BaseClaimSummary
	{
		private decimal _totalTravelCost = 0.00M;
		public decimal TotalTravelCost
		{
			get { return _totalTravelCost; }
			set { SetProperty(ref _totalTravelCost, value); }
		}

		private decimal _amountReceived = 0.00M;
		public decimal AmountReceived
		{
			get { return _amountReceived; }
			set { SetProperty(ref _amountReceived, value); }
		}

		private decimal _amountReturned = 0.00M;
		public decimal AmountReturned
		{
			get { return _amountReturned; }
			set { SetProperty(ref _amountReturned, value); }
		}

		private decimal _amountExpensed = 0.00M;
		public decimal AmountExpensed
		{
			get { return _amountExpensed; }
			set { SetProperty(ref _amountExpensed, value); }
		}

		private decimal _amountPaid = 0.00M;
		public decimal AmountPaid
		{
			get { return _amountPaid; }
			set { SetProperty(ref _amountPaid, value); }
		}

		private decimal _amountOutstanding = 0.00M;
		public decimal AmountOutstanding
		{
			get { return _amountOutstanding; }
			set { SetProperty(ref _amountOutstanding, value); }
		}
		/// <summary>
		/// Starts as an empty ObservableCollection, so changes to its items notify through the
		/// collection, and replacing the whole list notifies through SetProperty.
		/// </summary>
		private ObservableCollection<ForexReceived> _forexReceivedList = new ObservableCollection<ForexReceived>();
		public ObservableCollection<ForexReceived> ForexReceivedList
		{
			get => _forexReceivedList;
			set => SetProperty(ref _forexReceivedList, value);
		}
	}
}
