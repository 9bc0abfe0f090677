/*
 * Shared bindable fields for a claim summary: reference, name, currency, user, last expense date,
 * status and a travel-sector flag. The cart identifiers are plain auto-properties that raise no
 * change notification. The defaults avoid nulls: strings start empty, User is a new instance and
 * Status starts as Approved.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary
{
	public class BaseClaimSummary : BindableBase
	{
		private string _reference = "";
		public string Reference
		{
			get { return _reference; }
			set { SetProperty(ref _reference, value); }
		}

		private string _name = "";
		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value); }
		}

		/// <summary>
		/// CartId starts at -1, and CartGuid gets a fresh Guid for each instance, so each new
		/// summary has its own.
		/// </summary>
		public int CartId { get; set; } = -1;
		public Guid CartGuid { get; set; } = Guid.NewGuid();

		private string _currency = "";
		public string Currency
		{
			get { return _currency; }
			set { SetProperty(ref _currency, value); }
		}

		private User _user = new User();
		public User User
		{
			get { return _user; }
			set { SetProperty(ref _user, value); }
		}

		/// <summary>
		/// new DateTime() equals DateTime.MinValue, which stays in place until a real date is
		/// assigned.
		/// </summary>
		private DateTime _lastExpenseDate = new DateTime();
		public DateTime LastExpenseDate
		{
			get { return _lastExpenseDate; }
			set { SetProperty(ref _lastExpenseDate, value); }
		}

		private Status<CartStatusType> _status = new Status<CartStatusType>(CartStatusType.Approved);
		public Status<CartStatusType> Status
		{
			get { return _status; }
			set { SetProperty(ref _status, value); }
		}

		private bool _hasTravelSectors = false;
		public bool HasTravelSectors
		{
			get { return _hasTravelSectors; }
			set { SetProperty(ref _hasTravelSectors, value); }
		}
	}
}
