/*
 * Bindable model of one flight, grouping its identifiers, route text, timing, locations, aircraft,
 * class, carrier, schedule, settlement mode, rules and technical stops with display flags for
 * borders and layovers. Every property stores through Prism's SetProperty, which raises
 * PropertyChanged only when the new value differs, so mutating a nested object in place does not
 * notify listeners of Flight itself. Nested objects and collections are created up front so
 * bindings to their members do not meet null; ParentFlight is the one reference left null until
 * assigned. The small ParentFlight class at the end carries only an id and raises no
 * notifications.
 */
using System;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using System.Collections.ObjectModel;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
	public class Flight : BindableBase
	{
		/// <summary>
		/// Starts at -1 until a real id is assigned; ParentFlight.Id uses the same default.
		/// </summary>
		private int _id = -1;
		public int Id
		{
			get => _id;
			set => SetProperty(ref _id, value);
		}

		private string _flightNumber = "";
		public string FlightNumber
        {
			get => _flightNumber;
			set => SetProperty(ref _flightNumber, value);
        }

		private string _fullFlightNumber = "";
		public string FullFlightNumber
		{
			get => _fullFlightNumber;
			set => SetProperty(ref _fullFlightNumber, value);
		}

		private string _route = "";
		public string Route
        {
			get => _route;
			set => SetProperty(ref _route, value);
        }

		/// <summary>
		/// Stored as given; nothing in this class derives it from Schedule or keeps it consistent
		/// with HasLayover.
		/// </summary>
		private TimeSpan _layover = new TimeSpan();
		public TimeSpan Layover
        {
			get => _layover;
			set => SetProperty(ref _layover, value);
        }
		
		/// <summary>
		/// Set independently of TechnicalStops, so a caller filling one must update the other.
		/// </summary>
		private bool _hasTechnicalStops = false;
		public bool HasTechnicalStops
        {
			get => _hasTechnicalStops;
			set => SetProperty(ref _hasTechnicalStops, value);
        }
		
		private bool _isOvernightFlight = false;
		public bool IsOvernightFlight
        {
			get => _isOvernightFlight;
			set => SetProperty(ref _isOvernightFlight, value);
        }
		
		private string _checkInTerminal = "";
		public string CheckInTerminal
        {
			get => _checkInTerminal;
			set => SetProperty(ref _checkInTerminal, value);
        }

		/// <summary>
		/// Defaults to Unknown until meal data is supplied.
		/// </summary>
		private MealIncludedType _mealsIncluded = MealIncludedType.Unknown;
		public MealIncludedType MealsIncluded
        {
			get => _mealsIncluded;
			set => SetProperty(ref _mealsIncluded, value);
        }

		private MasterLocation _startLocation = new MasterLocation();
		public MasterLocation StartLocation 
		{
			get => _startLocation;
			set => SetProperty(ref _startLocation, value);
		}
		
		private MasterLocation _endLocation = new MasterLocation ();
		public MasterLocation EndLocation 
		{
			get => _endLocation;
			set => SetProperty(ref _endLocation, value);
		}
		
		private Aircraft _aircraft = new Aircraft ();
		public Aircraft Aircraft 
		{
			get => _aircraft;
			set => SetProperty(ref _aircraft, value);
		}
		
		private Class _class = new Class ();
		public Class Class 
		{
			get => _class;
			set => SetProperty(ref _class, value);
		}
		
		private Vendor _carrier = new Vendor ();
		public Vendor Carrier 
		{
			get => _carrier;
			set => SetProperty(ref _carrier, value);
		}
		
		private Schedule _schedule = new Schedule ();
		public Schedule Schedule 
		{
			get => _schedule;
			set => SetProperty(ref _schedule, value);
		}
		
		private Settlement _settlementMode = new Settlement ();
		public Settlement SettlementMode 
		{
			get => _settlementMode;
			set => SetProperty(ref _settlementMode, value);
		}

		private int _stageNumber = 0;
		public int StageNumber
        {
			get => _stageNumber;
			set => SetProperty(ref _stageNumber, value);
        }

		/// <summary>
		/// Replacing the collection raises PropertyChanged for Rules, while adding or removing
		/// items raises CollectionChanged on the collection itself.
		/// </summary>
		private ObservableCollection<FlightRule> _rules = new ObservableCollection<FlightRule>();
		public ObservableCollection<FlightRule> Rules
        {
			get => _rules;
			set => SetProperty(ref _rules, value);
        }

		private ObservableCollection<TechnicalStop> _technicalStops = new ObservableCollection<TechnicalStop>();
        public ObservableCollection<TechnicalStop> TechnicalStops
        {
			get => _technicalStops;
			set => SetProperty(ref _technicalStops, value);
        }

		private bool _hasLayover = false;
        public bool HasLayover
		{
			get => _hasLayover;
			set => SetProperty(ref _hasLayover, value);
		}

		/// <summary>
		/// ShowTopBorder and ShowFareBorder are layout flags only; both start false and nothing in
		/// this class sets them.
		/// </summary>
		private bool _showTopBorder = false;
        public bool ShowTopBorder
        {
			get => _showTopBorder;
			set => SetProperty(ref _showTopBorder, value);
        }

		private ParentFlight _parentFlight = null;
        public ParentFlight ParentFlight
        {
			get => _parentFlight;
			set => SetProperty(ref _parentFlight, value);
        }

		private bool _showFareBorder;
        public bool ShowFareBorder
        {
			get => _showFareBorder;
			set => SetProperty(ref _showFareBorder, value);
        }

    }

	/// <summary>
	/// Because ParentFlight is not bindable, changing its Id after it is assigned to a Flight
	/// notifies nobody; only replacing the whole instance does.
	/// </summary>
	public class ParentFlight
	{
		public int Id { get; set; } = -1;
	}
}
