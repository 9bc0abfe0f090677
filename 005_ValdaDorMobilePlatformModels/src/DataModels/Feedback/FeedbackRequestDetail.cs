/*
 * Bindable record of one feedback request: identifiers for the request, cart, item, company and
 * user, plus type, active flag, creation and timestamp dates, rating, reason, and vendor and
 * consultant names. Integer ids default to -1 and strings to empty, so an unfilled instance holds
 * no null text, and Uid gets a fresh Guid for each instance.
 */
using Prism.Mvvm;
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Feedback
{
	public class FeedbackRequestDetail : BindableBase
	{
		private int _id = -1;
		public int Id
		{
			get { return _id; }
			set { SetProperty(ref _id, value); }
		}

		private Guid _uid = Guid.NewGuid();
		public Guid Uid
		{
			get { return _uid; }
			set { SetProperty(ref _uid, value); }
		}

		private int _cartId = -1;
		public int CartId
		{
			get { return _cartId; }
			set { SetProperty(ref _cartId, value); }
		}

		/// <summary>
		/// ItemNumber is a short, so values above 32767 cannot be stored.
		/// </summary>
		private short _itemNumber = 0;
		public short ItemNumber
		{
			get { return _itemNumber; }
			set { SetProperty(ref _itemNumber, value); }
		}

		private int _companyId = -1;
		public int CompanyId
		{
			get { return _companyId; }
			set { SetProperty(ref _companyId, value); }
		}

		private int _userId = -1;
		public int UserId
		{
			get { return _userId; }
			set { SetProperty(ref _userId, value); }
		}

		private string _type = "";
		public string Type
		{
			get { return _type; }
			set { SetProperty(ref _type, value); }
		}

		private bool _active = false;
		public bool Active
		{
			get { return _active; }
			set { SetProperty(ref _active, value); }
		}

		/// <summary>
		/// Created starts at DateTime.MinValue, while Timestamp starts at the local time of
		/// construction, so only Timestamp carries a real date before anything is assigned.
		/// </summary>
		private DateTime _created = new DateTime();
		public DateTime Created
		{
			get { return _created; }
			set { SetProperty(ref _created, value); }
		}

		/// <summary>
		/// Rating has no range check, and 0 is its starting value.
		/// </summary>
		private int _rating = 0;
		public int Rating
		{
			get { return _rating; }
			set { SetProperty(ref _rating, value); }
		}

		private string _reason = "";
		public string Reason
		{
			get { return _reason; }
			set { SetProperty(ref _reason, value); }
		}

		private DateTime _timestamp = DateTime.Now;
		public DateTime Timestamp
		{
			get { return _timestamp; }
			set { SetProperty(ref _timestamp, value); }
		}

		private string _vendorName = "";
		public string VendorName
		{
			get { return _vendorName; }
			set { SetProperty(ref _vendorName, value); }
		}

		private string _consultantName = "";
		public string ConsultantName
		{
			get { return _consultantName; }
			set { SetProperty(ref _consultantName, value); }
		}
	}
}
