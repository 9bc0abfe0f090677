/*
 * Models one bookable flight leg in a cart. It holds numbers, route and timing data, start and end
 * locations, the aircraft, the carrier, its Fare, a per-traveller fare split and a schedule. It
 * can nest its own connecting flights. Every property notifies bindings when it changes. Each
 * child object and collection is created fresh per instance, so nothing is shared between two new
 * flights.
 */
using System;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class Flight : BindableBase
    {
        private int _id = -1;
        private string _flightNumber = "";
        private string _fullFlightNumber = "";
        private string _ticketNumber = "";
        private int _stageNumber = 0;
        private string _route = "";
        /// <summary>
        /// Layover starts as a zero TimeSpan rather than null, so a flight with no layover data
        /// reports 0:00.
        /// </summary>
        private TimeSpan _layover = new TimeSpan();
        private bool _hasTechnicalStops = false;
        private bool _isOvernightFlight = false;
        private string _checkInTerminal = "";
        /// <summary>
        /// MealsIncluded has no initializer, so it starts at the enum's default value, the member
        /// equal to 0.
        /// </summary>
        private MealIncludedType _mealsIncluded;
        private MasterLocation _startLocation = new MasterLocation();
        private MasterLocation _endLocation = new MasterLocation();
        private Aircraft _aircraft = new Aircraft();
        private Vendor _carrier = new Vendor();
        /// <summary>
        /// Each new Flight builds its own Fare. That Fare's Flights collection starts empty and
        /// does not hold this Flight back, so nothing links the two until a caller adds the flight.
        /// </summary>
        private Fare _fare = new Fare();
        /// <summary>
        /// Both this collection and Fare.TravellerFares exist. They start as separate empty
        /// collections, and nothing here keeps them in step.
        /// </summary>
        private ObservableCollection<TravellerFare> _travellerFares = new ObservableCollection<TravellerFare>();
        private Schedule _schedule = new Schedule();
        /// <summary>
        /// ConnectingFlights holds nested Flight objects, each with its own ConnectingFlights. It
        /// starts empty, so building one Flight builds no others.
        /// </summary>
        private ObservableCollection<Flight> _connectingFlights = new ObservableCollection<Flight>();
        /// <summary>
        /// IsLastConnectingFlight is a plain flag set by the caller. It is not computed from the
        /// position of this flight in any ConnectingFlights list.
        /// </summary>
        private bool _isLastConnectingFlight = false;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string FlightNumber
        {
            get => _flightNumber;
            set => SetProperty(ref _flightNumber, value);
        }

        public string FullFlightNumber
        {
            get => _fullFlightNumber;
            set => SetProperty(ref _fullFlightNumber, value);
        }

        public string TicketNumber
        {
            get => _ticketNumber;
            set => SetProperty(ref _ticketNumber, value);
        }

        public int StageNumber
        {
            get => _stageNumber;
            set => SetProperty(ref _stageNumber, value);
        }

        public string Route
        {
            get => _route;
            set => SetProperty(ref _route, value);
        }

        public TimeSpan Layover
        {
            get => _layover;
            set => SetProperty(ref _layover, value);
        }

        public bool HasTechnicalStops
        {
            get => _hasTechnicalStops;
            set => SetProperty(ref _hasTechnicalStops, value);
        }

        public bool IsOvernightFlight
        {
            get => _isOvernightFlight;
            set => SetProperty(ref _isOvernightFlight, value);
        }

        public string CheckInTerminal
        {
            get => _checkInTerminal;
            set => SetProperty(ref _checkInTerminal, value);
        }

        public MealIncludedType MealsIncluded
        {
            get => _mealsIncluded;
            set => SetProperty(ref _mealsIncluded, value);
        }

        public MasterLocation StartLocation
        {
            get => _startLocation;
            set => SetProperty(ref _startLocation, value);
        }

        public MasterLocation EndLocation
        {
            get => _endLocation;
            set => SetProperty(ref _endLocation, value);
        }

        public Aircraft Aircraft
        {
            get => _aircraft;
            set => SetProperty(ref _aircraft, value);
        }

        public Vendor Carrier
        {
            get => _carrier;
            set => SetProperty(ref _carrier, value);
        }

        public Fare Fare
        {
            get => _fare;
            set => SetProperty(ref _fare, value);
        }

        public ObservableCollection<TravellerFare> TravellerFares
        {
            get => _travellerFares;
            set => SetProperty(ref _travellerFares, value);
        }

        public Schedule Schedule
        {
            get => _schedule;
            set => SetProperty(ref _schedule, value);
        }

        public ObservableCollection<Flight> ConnectingFlights
        {
            get => _connectingFlights;
            set => SetProperty(ref _connectingFlights, value);
        }

        public bool IsLastConnectingFlight
        {
            get => _isLastConnectingFlight;
            set => SetProperty(ref _isLastConnectingFlight, value);
        }
    }
}
