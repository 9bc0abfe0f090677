/*
 * Holds a summary of one travel cart: its identifiers, name and status, the span of travel dates,
 * how the user logged in, and counts of the flight, car, hotel and transfer items in it. Each
 * property only reads and writes its backing field. Nothing raises change notification, so a view
 * bound to this object will not refresh when a property is set after binding.
 */
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary
{
	public class TravelCartOverview
	{
		/// <summary>
		/// Seeds sentinel values so a fresh instance reads as not yet loaded instead of holding
		/// nulls: -1 for ids, empty strings for text, and zero for the item counts.
		/// </summary>
		public TravelCartOverview()
		{
			_cartId = -1;
			// A new Guid is generated for each instance, so two fresh overviews never share a
			// CartGuid until one is overwritten with loaded data.
			_cartGuid = Guid.NewGuid();
			_cartReference = "";
			_cartName = "";
			_statusId = -1;
			_cartStatus = new Status<CartStatusType>();
			// All three dates start at the local time of construction (DateTime.Now, not UTC), so
			// the first and last travel dates are equal until they are set.
			_createdDate = DateTime.Now;
			_firstTravelDate = DateTime.Now;
			_lastTravelDate = DateTime.Now;
			_loginSourceId = -1;
			_loginSource = "";
			_transferCount = 0;
			_flightCount = 0;
			_carCount = 0;
			_hotelCount = 0;
			_transferCount = 0;
		}

		private int _cartId;
		public int CartId
		{
			get => _cartId;
			set => _cartId = value;
		}

		private Guid _cartGuid;
		public Guid CartGuid
		{
			get => _cartGuid;
			set => _cartGuid = value;
		}

		private string _cartReference;
		public string CartReference
		{
			get => _cartReference;
			set => _cartReference = value;
		}

		private string _cartName;
		public string CartName
		{
			get => _cartName;
			set => _cartName = value;
		}

		private int _statusId;
		public int StatusId
		{
			get => _statusId;
			set => _statusId = value;
		}

		private Status<CartStatusType> _cartStatus;
		public Status<CartStatusType> CartStatus
		{
			get => _cartStatus;
			set => _cartStatus = value;
		}

		private DateTime _createdDate;
		public DateTime CreatedDate
		{
			get => _createdDate;
			set => _createdDate = value;
		}

		private DateTime _firstTravelDate;
		public DateTime FirstTravelDate
		{
			get => _firstTravelDate;
			set => _firstTravelDate = value;
		}
		private DateTime _lastTravelDate;
		public DateTime LastTravelDate
		{
			get => _lastTravelDate;
			set => _lastTravelDate = value;
		}

		private int _loginSourceId;
		public int LoginSourceId
		{
			get => _loginSourceId;
			set => _loginSourceId = value;
		}

		private string _loginSource;
		public string LoginSource
		{
			get => _loginSource;
			set => _loginSource = value;
		}

		private int _travellersCount;
		public int TravellersCount
		{
			get => _travellersCount;
			set => _travellersCount = value;
		}

		private int _flightCount;
		public int FlightCount
		{
			get => _flightCount;
			set => _flightCount = value;
		}

		private int _carCount;
		public int CarCount
		{
			get => _carCount;
			set => _carCount = value;
		}

		private int _hotelCount;
		public int HotelCount
		{
			get => _hotelCount;
			set => _hotelCount = value;
		}

		private int _transferCount;
		public int TransferCount
		{
			get => _transferCount;
			set => _transferCount = value;
		}
	}
}
