/*
 * Bindable trip entry for a grouped picker, carrying a trip reference, a date range, a name, and
 * the id, display text, icon and group. Setting TripReference also drives IsClearVisible, so the
 * flag follows whether a reference is present.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Trip
{
	public class ExpenseLinkedTrip : BindableBase, IGroupedPickerValue
	{
		private string _tripReference = "";
		public string TripReference
		{
			get { return _tripReference; }
			set
			{
				// IsClearVisible is recomputed on every set, even when SetProperty finds the value
				// unchanged: a null or empty reference makes it false, and any other text makes it
				// true.
				SetProperty(ref _tripReference, value);
				IsClearVisible = !string.IsNullOrEmpty(value);
			}
		}

		/// <summary>
		/// Both dates default to the local time at construction, so a new trip spans roughly the
		/// instant it was created.
		/// </summary>
		private DateTime _dateFrom = DateTime.Now;
		public DateTime DateFrom
		{
			get { return _dateFrom; }
			set { SetProperty(ref _dateFrom, value); }
		}

		private DateTime _dateTo = DateTime.Now;
		public DateTime DateTo
		{
			get { return _dateTo; }
			set { SetProperty(ref _dateTo, value); }
		}

		private string _name = "";
		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value); }
		}

		private bool _isClearVisible;
		public bool IsClearVisible
		{
			get { return _isClearVisible; }
			set { SetProperty(ref _isClearVisible, value); }
		}

		private int _id;
		public int Id
		{
			get { return _id; }
			set { SetProperty(ref _id, value); }
		}

		private string _displayValue = "";
		public string DisplayValue
		{
			get { return _displayValue; }
			set { SetProperty(ref _displayValue, value); }
		}

		private string _icon = "";
		public string Icon
		{
			get { return _icon; }
			set { SetProperty(ref _icon, value); }
		}

		private string _group = "";
		public string Group
		{
			get { return _group; }
			set { SetProperty(ref _group, value); }
		}
	}
}
