/*
 * Bindable model of one bookable ticket option: its key, flight and ticket types, cheapest fare,
 * legs, fares, ancillaries, connection type, vendor, sector and segment GUIDs, system and
 * locality. The copy constructor builds new collections holding the same item objects, so adding
 * or removing items in a copy leaves the source's lists intact. The utility methods read only the
 * first fare and its flights, so they need Fares to hold at least one fare; Enumerable.First
 * throws InvalidOperationException on an empty sequence, which is the state a default-constructed
 * option starts in.
 */
using System;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
	public class TicketOption : BindableBase
	{
		private string _key = "";
		public string Key
        {
			get => _key;
			set => SetProperty(ref _key, value);
        }

		private FlightType _type;
		public FlightType Type 
		{
			get => _type;
			set => SetProperty(ref _type, value);
		}
		
		/// <summary>
		/// Set independently of CheapestFare; nothing in this class derives one from the other.
		/// </summary>
		private int _cheapestFareId;
		public int CheapestFareId 
		{
			get => _cheapestFareId;
			set => SetProperty(ref _cheapestFareId, value);
		}
		
		private Total _cheapestFare = null;
		public Total CheapestFare 
		{
			get => _cheapestFare;
			set => SetProperty(ref _cheapestFare, value);
		}

		private DiscountedTotal _cheapestDiscountedFare;
        public DiscountedTotal CheapestDiscountedFare
        {
			get => _cheapestDiscountedFare;
			set => SetProperty(ref _cheapestDiscountedFare, value);
        }

		private ObservableCollection<Leg> _legs;
		public ObservableCollection<Leg> Legs 
		{
			get => _legs;
			set => SetProperty(ref _legs, value);
		}
		
		private ObservableCollection<Fare> _fares;
		public ObservableCollection<Fare> Fares 
		{
			get => _fares;
			set => SetProperty(ref _fares, value);
		}
		
		private ObservableCollection<Ancillary> _ancillaries;
		public ObservableCollection<Ancillary> Ancillaries 
		{
			get => _ancillaries;
			set => SetProperty(ref _ancillaries, value);
		}
		
		private FlightConnectionType _connectionType;
		public FlightConnectionType ConnectionType 
		{
			get => _connectionType;
			set => SetProperty(ref _connectionType, value);
		}
		
		private string _preferredVendor;
		public string PreferredVendor 
		{
			get => _preferredVendor;
			set => SetProperty(ref _preferredVendor, value);
		}
		
		private TicketType _flightType;
		public TicketType FlightType 
		{
			get => _flightType;
			set => SetProperty(ref _flightType, value);
		}
		
		private Guid _sectorGuid;
		public Guid SectorGuid 
		{
			get => _sectorGuid;
			set => SetProperty(ref _sectorGuid, value);
		}
		
		private Guid _segmentGuid;
		public Guid SegmentGuid 
		{
			get => _segmentGuid;
			set => SetProperty(ref _segmentGuid, value);
		}
		
		private TravelSystem _system;
		public new TravelSystem System 
		{
			get => _system;
			set => SetProperty(ref _system, value);
		}
		
		private Locality _locality;
		public Locality Locality 
		{
			get => _locality;
			set => SetProperty(ref _locality, value);
		}

		/// <summary>
		/// Collections start empty rather than null, while PreferredVendor, System and CheapestFare
		/// stay null until set.
		/// </summary>
		public TicketOption ()
		{
			_key = "";
			_cheapestFare = null;
			_legs = new ObservableCollection<Leg>();
			_fares = new ObservableCollection<Fare>();
			_ancillaries = new ObservableCollection<Ancillary>();
			_preferredVendor = null;
			_system = null;
		}

		/// <summary>
		/// oldOption must be non-null, as must its Legs, Fares and Ancillaries, because LINQ Select
		/// throws ArgumentNullException on a null source.
		/// </summary>
		public TicketOption (TicketOption oldOption)
		{
			//Unreferenced way of cloning 
			//This is CRITICAL, otherwise the reference gets passed and cloned options will still be referenced

			_key = "";
			_cheapestFare = null;
			_legs = new ObservableCollection<Leg>();
			_fares = new ObservableCollection<Fare>();
			_ancillaries = new ObservableCollection<Ancillary>();
			_preferredVendor = null;
			_system = null;

			Key = oldOption.Key;
			Type = oldOption.Type;
			CheapestFareId = oldOption.CheapestFareId;
			CheapestFare = oldOption.CheapestFare;
			CheapestDiscountedFare = oldOption.CheapestDiscountedFare;

			//New collections, but the items themselves are shared (shallow copy)
			Legs = new ObservableCollection<Leg>(oldOption.Legs.Select(x => x).ToList());
			Fares = new ObservableCollection<Fare>(oldOption.Fares.Select(x => x).ToList());
			Ancillaries = new ObservableCollection<Ancillary>(oldOption.Ancillaries.Select(x => x).ToList());

			ConnectionType = oldOption.ConnectionType;
			PreferredVendor = oldOption.PreferredVendor;
			FlightType = oldOption.FlightType;
			SectorGuid = oldOption.SectorGuid; 
			SegmentGuid = oldOption.SegmentGuid;
			System = oldOption.System;
			Locality = oldOption.Locality;
		}

        #region Utility Functions
        /// <summary>
        /// True only when every flight of the first fare has a positive checked-in bag count; a
        /// null Class makes the lifted comparison false, and a fare with no flights yields true
        /// because All is vacuously true. Example: counts 1 and 0 give false.
        /// </summary>
        public bool CheckTicketOptionBaggage ()
		{
			return Fares.First().Flights.All(x => x.Class?.BagAllowance.CheckedInCount > 0);
		}

		/// <summary>
		/// Joins the first flight's change-penalty text and refund text with a period and space, so
		/// texts A and B give "A. B"; later flights and fares are ignored.
		/// </summary>
		public string GetPenaltyAndChange()
        {
			var flight = Fares.First().Flights.First();
			return $"{flight.Class.Rules.ChangePenaltyFeeText}. {flight.Class.Rules.RefundText}";
        }

		/// <summary>
		/// Checks InPolicy on every flight of the first fare only; as with the baggage check, an
		/// empty flight list returns true.
		/// </summary>
		public bool IsInPolicy()
        {
			return Fares.First().Flights.All(x => x.Class.InPolicy);
        }
		#endregion
    }
}
