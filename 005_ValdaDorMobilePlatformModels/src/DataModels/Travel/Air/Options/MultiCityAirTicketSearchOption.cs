using System;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options
{
    /// <summary>
    /// Multi-city variant: each leg is an AirTicketSearchOption held in TicketSearchOption, while
    /// this object keeps its own summary fields. Unlike a single leg it has no locations, cabin,
    /// ticket type or IsLastSearch. Setters use SetProperty, so notifications fire only when a
    /// value changes.
    /// </summary>
    public class MultiCityAirTicketSearchOption : BindableBase, IAirSearchOption
    {
        private Guid _segmentGuid = new Guid();
        private Guid _sectorGuid = new Guid();
        /// <summary>
        /// Local time at construction, including the time of day.
        /// </summary>
        private DateTime _departureDate = DateTime.Now;
        private DateTime? _returnDate = null;
        private string _route = "";
        /// <summary>
        /// Starts Locked, like each leg.
        /// </summary>
        private CartStepStatusType _ticketStepStatus = CartStepStatusType.Locked;
        /// <summary>
        /// Starts empty rather than null, so UpdateTicketStepStatus can loop over it before any
        /// legs are added.
        /// </summary>
        private ObservableCollection<AirTicketSearchOption> _ticketSearchOption = new ObservableCollection<AirTicketSearchOption>();
        private int _totalFlights;
        private string _selectButtonText = "";
        /// <summary>
        /// The selected ticket, comment objects, acknowledgements, missed-savings options and the
        /// command all start null until assigned.
        /// </summary>
        private TicketOption _selectedTicket;
        private TravelCommentValidatableObject _missedSavings;
        private TravelCommentValidatableObject _policyBreach;
        private bool _isInPolicy;
        private MissedSavings.MissedSavings _missedSavingsOptions;
        private bool _hasMissedSavings;
        private DelegateCommand<ITravelSearchOption> _selectMissedSavingsClickCommand;
        private ValidatableObject<bool> _baggageAccepted;
        private bool _hasBaggage;
        private ValidatableObject<bool> _penaltyAndChangeAccepted;
        private bool _isSearchComplete = false;
        private TicketGroup _ticketGroup = new TicketGroup();

        /// <summary>
        /// Allows the <see cref="ITravelStep"/> to be updated when something happens that marks the ticket step as valid/invalid
        /// This is currently only be called by <see cref="ValdaDor.Mobile.Services.Cart"/>
        /// </summary>
        /// <param name="status"></param>
        public void UpdateTicketStepStatus(CartStepStatusType status)
        {
            // The parent is set first, then each leg in collection order, so after the call the
            // parent and all current legs hold the same status. Legs are set through their
            // property rather than their own UpdateTicketStepStatus, which for
            // AirTicketSearchOption does the same thing.
            TicketStepStatus = status;
            // An empty collection updates only the parent. A null collection throws here. A
            // PropertyChanged handler that adds or removes legs during the loop makes the
            // enumerator throw.
            foreach (AirTicketSearchOption ticket in TicketSearchOption)
            {
                ticket.TicketStepStatus = status;
            }
        }

        /// <summary>
        /// Gets or sets the segment guid
        /// Used when the search is expanded by clicking select button
        /// We need to know which city we are expanding for
        /// </summary>
        public Guid SegmentGuid
        {
            get => _segmentGuid;
            set => SetProperty(ref _segmentGuid, value);
        }

        /// <summary>
        /// Gets or sets the sector guid
        /// Used when the search is expanded by clicking select button
        /// We need to know which city we are expanding for
        /// </summary>
        public Guid SectorGuid
        {
            get => _sectorGuid;
            set => SetProperty(ref _sectorGuid, value);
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

        /// <summary>
        /// Gets or sets the route of this <see cref="MultiCityAirTicketSearchOption"/>
        /// </summary>
        public string Route
        {
            get => _route;
            set => SetProperty(ref _route, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="CartStepStatusType"/> for this <see cref="MultiCityAirTicketSearchOption"/>
        /// Updated by the <see cref="ValdaDor.Mobile.Services.Cart"/> when there is a valid/invalid ticket
        /// </summary>
        public CartStepStatusType TicketStepStatus
        {
            get => _ticketStepStatus;
            set => SetProperty(ref _ticketStepStatus, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ObservableCollection{T}"/> of <see cref="AirTicketSearchOption"/>
        /// Derived from <see cref="AvailabilityResultV2.TotalSearchResults"/>
        /// </summary>
        public ObservableCollection<AirTicketSearchOption> TicketSearchOption
        {
            get => _ticketSearchOption;
            // Assigning a new collection replaces the reference, and later status updates reach
            // only the legs in the new collection.
            set => SetProperty(ref _ticketSearchOption, value);
        }

        /// <summary>
        /// Gets or sets the total number of flights returned for the individual departure
        /// </summary>
        public int TotalSearchResults
        {
            // Backed by _totalFlights. Nothing here sums the legs' counts into it; it is set on
            // its own.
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
            // Setting a ticket does not update IsInPolicy, HasBaggage, HasMissedSavings or the
            // acknowledgements, so those are set separately.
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
            get => _selectMissedSavingsClickCommand;
            set => SetProperty(ref _selectMissedSavingsClickCommand, value);
        }

        /// <summary>
        /// Gets or sets if the search on this traveldescription is complete
        /// This is set by the <see cref="ValdaDor.Mobile.Platform.Models.PlatformModels.Search.AirTravelSearch"/>
        /// </summary>
        public bool IsSearchComplete
        {
            get => _isSearchComplete;
            // This is only the parent's flag. Each leg keeps its own IsSearchComplete, which this
            // setter does not touch.
            set => SetProperty(ref _isSearchComplete, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="TicketGroup"/>, just there for V2 search
        /// </summary>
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
    }
}
