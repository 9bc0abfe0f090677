using System;
using Prism.Commands;
using Prism.Mvvm;
using ValdaDor.Mobile.Extensions;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using Cabin = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air.Cabin;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options
{
    /// <summary>
    /// Bindable model of one leg of a flight search: route, dates, cabin, the ticket picked for it,
    /// and the acknowledgements the user gives for that ticket. Every setter goes through
    /// SetProperty, so PropertyChanged is raised only when the new value differs from the stored
    /// one. Setting the same value again notifies nobody.
    /// </summary>
    public class AirTicketSearchOption : BindableBase, IAirSearchOption
    {

        private Guid _segmentGuid = new Guid();
        private Guid _sectorGuid = new Guid();
        /// <summary>
        /// Both locations start as empty MasterLocation objects rather than null, so code can read
        /// their members before a search is filled in.
        /// </summary>
        private MasterLocation _startingDestination = new MasterLocation();
        private MasterLocation _endingDestination = new MasterLocation();
        private Locality _locality;
        /// <summary>
        /// Local time at the moment the option is built, including the time of day; it is not set
        /// to midnight.
        /// </summary>
        private DateTime _departureDate = DateTime.Now;
        /// <summary>
        /// Stays null until a return date is chosen, so readers must check HasValue.
        /// </summary>
        private DateTime? _returnDate = null;
        /// <summary>
        /// Cabin and TicketGroup start as new instances, not null.
        /// </summary>
        private Cabin _cabinType = new Cabin();
        /// <summary>
        /// default gives the enum member whose value is zero.
        /// </summary>
        private TicketType _ticketType = default;
        private FlightConnectionType _flightConnection;
        private TicketGroup _ticketGroup = new TicketGroup();
        private int _totalFlights;
        private string _selectButtonText = "";
        /// <summary>
        /// Both comment objects, both acknowledgements and the missed-savings options start null.
        /// They must be assigned before their members are read.
        /// </summary>
        private TravelCommentValidatableObject _missedSavings;
        private TravelCommentValidatableObject _policyBreach;
        /// <summary>
        /// Null until a ticket is picked for this leg.
        /// </summary>
        private TicketOption _selectedTicket = null;
        private string _route = "";
        /// <summary>
        /// Every leg starts Locked. Only a status passed in later, through UpdateTicketStepStatus
        /// or the setter, changes it.
        /// </summary>
        private CartStepStatusType _ticketStepStatus = CartStepStatusType.Locked;
        private bool _isInPolicy;
        private bool _hasMissedSavings;
        private MissedSavings.MissedSavings _missedSavingsOptions;
        private DelegateCommand<ITravelSearchOption> _selectMissedSavingsClickCommand;
        private ValidatableObject<bool> _baggageAccepted;
        private bool _hasBaggage;
        private ValidatableObject<bool> _penaltyAndChangeAccepted;
        /// <summary>
        /// IsSearchComplete and IsLastSearch both start false, and nothing in this class changes
        /// them.
        /// </summary>
        private bool _isSearchComplete = false;
        private bool _isLastSearch = false;

        /// <summary>
        /// Allows the <see cref="ITravelStep"/> to be updated when something happens that marks the ticket step as valid/invalid
        /// This is currently only be called by <see cref="ValdaDor.Mobile.Services.Cart"/>
        /// </summary>
        /// <param name="status"></param>
        public void UpdateTicketStepStatus(CartStepStatusType status)
        {
            // Goes through the property setter, so a status equal to the current one raises no
            // change notification.
            TicketStepStatus = status;
        }

        public Guid SegmentGuid
        {
            get => _segmentGuid;
            set => SetProperty(ref _segmentGuid, value);
        }

        public Guid SectorGuid
        {
            get => _sectorGuid;
            set => SetProperty(ref _sectorGuid, value);
        }

        public MasterLocation StartingDestination
        {
            get => _startingDestination;
            set => SetProperty(ref _startingDestination, value);
        }

        public MasterLocation EndingDestination
        {
            get => _endingDestination;
            set => SetProperty(ref _endingDestination, value);
        }

        public Locality Locality
        {
            get => _locality;
            set => SetProperty(ref _locality, value);
        }

        public DateTime DepartureDate
        {
            get => _departureDate;
            set => SetProperty(ref _departureDate, value);
        }

        public DateTime? ReturnDate
        {
            get => _returnDate;
            set => SetProperty(ref _returnDate, value);
        }

        public Cabin CabinType
        {
            get => _cabinType;
            set => SetProperty(ref _cabinType, value);
        }

        public TicketType TicketType
        {
            get => _ticketType;
            set => SetProperty(ref _ticketType, value);
        }

        public FlightConnectionType FlightConnection
        {
            get => _flightConnection;
            set => SetProperty(ref _flightConnection, value);
        }

        public TicketGroup TicketGroup
        {
            get => _ticketGroup;
            set => SetProperty(ref _ticketGroup, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="TravelCommentValidatableObject"/> for missed savings
        /// </summary>
        public TravelCommentValidatableObject MissedSavings
        {
            get => _missedSavings;
            set => SetProperty(ref _missedSavings, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="TravelCommentValidatableObject"/> for policy breach
        /// </summary>
        public TravelCommentValidatableObject PolicyBreach
        {
            get => _policyBreach;
            set => SetProperty(ref _policyBreach, value);
        }

        /// <summary>
        /// Gets or sets the total number of flights returned for the individual departure
        /// </summary>
        public int TotalSearchResults
        {
            // Backed by _totalFlights; the field and the property have different names but hold
            // the same count.
            get => _totalFlights;
            set => SetProperty(ref _totalFlights, value);
        }

        /// <summary>
        /// Gets or sets the select button text
        /// "2 flights available"
        /// </summary>
        public string SelectButtonText
        {
            get => _selectButtonText;
            set => SetProperty(ref _selectButtonText, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="TicketOption"/>
        /// For example the departure ticket selected
        /// </summary>
        public TicketOption SelectedTicket
        {
            get => _selectedTicket;
            // Setting another ticket does not update IsInPolicy, HasBaggage, HasMissedSavings or
            // the acknowledgements, so those must be set separately.
            set => SetProperty(ref _selectedTicket, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings.MissedSavings"/>
        /// </summary>
        public MissedSavings.MissedSavings MissedSavingsOptions
        {
            get => _missedSavingsOptions;
            set => SetProperty(ref _missedSavingsOptions, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ValidatableObject{T}"/>
        /// If there are no extra baggage options then by default the user has accepted everything
        /// And <see cref="HasBaggage"/> is set to false
        /// </summary>
        public ValidatableObject<bool> BaggageAccepted
        {
            get => _baggageAccepted;
            set => SetProperty(ref _baggageAccepted, value);
        }

        /// <summary>
        /// Gets or sets if the <see cref="TicketOption"/> has <see cref="TicketOption.HasBaggage"/>
        /// And if <see cref="TicketOption.IsBaggageAccepted"/>  must be true
        /// </summary>
        public bool HasBaggage
        {
            get => _hasBaggage;
            set => SetProperty(ref _hasBaggage, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ValidatableObject{T}"/>
        /// If there are no penalty and change options then by default the user has accepted everything
        /// And <see cref="IsInPolicy"/> is set to false
        /// </summary>
        public ValidatableObject<bool> PenaltyAndChangeAccepted
        {
            get => _penaltyAndChangeAccepted;
            set => SetProperty(ref _penaltyAndChangeAccepted, value);
        }

        /// <summary>
        /// Gets or sets if the <see cref="TicketOption"/> is in policy
        /// Refer to <see cref="TicketOption.IsInPolicy"/> for a full list of what is considered in policy
        /// </summary>
        public bool IsInPolicy
        {
            get => _isInPolicy;
            set => SetProperty(ref _isInPolicy, value);
        }

        /// <summary>
        /// Gets or sets if the <see cref="TicketOption"/> has <see cref="TicketOption.HasMissedSavings"/>
        /// </summary>
        public bool HasMissedSavings
        {
            get => _hasMissedSavings;
            set => SetProperty(ref _hasMissedSavings, value);
        }

        /// <summary>
        /// Gets the <see cref="DelegateCommand{T}"/> for <see cref="ITravelSearchOption"/>
        /// </summary>
        public DelegateCommand<ITravelSearchOption> SelectMissedSavingsClickCommand
        {
            // Null until assigned, so a view bound to it has no command to run until then.
            get => _selectMissedSavingsClickCommand;
            set => SetProperty(ref _selectMissedSavingsClickCommand, value);
        }

        /// <summary>
        /// Gets or sets the route of this <see cref="AirTicketSearchOption"/>
        /// </summary>
        public string Route
        {
            get => _route;
            set => SetProperty(ref _route, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="CartStepStatusType"/> for this <see cref="AirTicketSearchOption"/>
        /// Updated by the <see cref="ValdaDor.Mobile.Services.Cart"/> when there is a valid/invalid ticket
        /// </summary>
        public CartStepStatusType TicketStepStatus
        {
            get => _ticketStepStatus;
            set => SetProperty(ref _ticketStepStatus, value);
        }

        /// <summary>
        /// Gets or sets if the search on this traveldescription is complete
        /// This is set by the <see cref="ValdaDor.Mobile.Platform.Models.PlatformModels.Search.AirTravelSearch"/>
        /// </summary>
        public bool IsSearchComplete
        {
            get => _isSearchComplete;
            set => SetProperty(ref _isSearchComplete, value);
        }

        /// <summary>
        /// Gets or sets if this is the last <see cref="AirTicketSearchOption"/> on the list of searches
        /// This is set by the <see cref="ValdaDor.Mobile.Platform.Models.PlatformModels.Search.AirTravelSearch"/>
        /// </summary>
        public bool IsLastSearch
        {
            get => _isLastSearch;
            set => SetProperty(ref _isLastSearch, value);
        }
    }
}
