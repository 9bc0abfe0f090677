/*
 * Holds the validatable fields of a flight search form and checks them for three kinds of search.
 * The constructor gives the context four fresh GUIDs. Then setupProperties wraps each field in a
 * ValidatableObject whose command runs that field's own Validate*Action, and AddValidations
 * attaches one rule to each wrapper. Validate, ValidateOneWay and ValidateMultiCity each run a
 * fixed subset of those actions: all but TicketGroup; all but ReturnDate and TicketGroup; and all
 * but FlightTypeSelector and ReturnDate. SetDefaultSearch and SetMultiCityDefaultSearch clear the
 * wrapped values between searches but keep the wrappers and their rules.
 */
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Prism.Commands;
using System;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Flight
{
    /// <summary>
    /// Every field is exposed as a wrapper, not a bare value, so views bind to the wrapper's Value
    /// while its rules and messages stay attached to it.
    /// </summary>
    public class SearchFlightsContext : BaseModelContext
    {
        /// <summary>
        /// The GUIDs are assigned before setupProperties runs because every wrapper copies
        /// SegmentGuid into its ContextId when it is built. If setupProperties ran first, each
        /// wrapper would get Guid.Empty.
        /// </summary>
        public SearchFlightsContext() : base()
        {
            _segmentGuid = Guid.NewGuid();
            _sectorGuid = Guid.NewGuid();
            _additionalSegmentGuid = Guid.NewGuid();
            _additionalSectorGuid = Guid.NewGuid();
            // The wrappers are null until setupProperties creates them, so no wrapper may be read
            // before the constructor finishes.
            _flightTypeSelector = null;
            _startingDestination = null;
            _endingDestination = null;
            _departureDate = null;
            _returnDate = null;
            _cabinType = null;
            _ticketOption = null;
            _flightConnection = null;
            _ticketGroup = null;
            _showTicketGroup = false;

            setupProperties();
        }

        /// <summary>
        /// Every wrapper built in setupProperties copies this value into its ContextId. Since Guid
        /// is a value type, setting SegmentGuid later does not change the ContextId of wrappers
        /// that already exist.
        /// </summary>
        private Guid _segmentGuid;

        public Guid SegmentGuid
        {
            get => _segmentGuid;
            set => SetProperty(ref _segmentGuid, value);
        }

        private Guid _sectorGuid;

        public Guid SectorGuid
        {
            get => _sectorGuid;
            set => SetProperty(ref _sectorGuid, value);
        }

        private Guid _additionalSegmentGuid;

        public Guid AdditionalSegmentGuid
        {
            get => _additionalSegmentGuid;
            set => SetProperty(ref _additionalSegmentGuid, value);
        }

        private Guid _additionalSectorGuid;

        public Guid AdditionalSectorGuid
        {
            get => _additionalSectorGuid;
            set => SetProperty(ref _additionalSectorGuid, value);
        }

        /// <summary>
        /// Each wrapper property can be replaced. A replacement built elsewhere does not get the
        /// rule from AddValidations or a command bound to this context's validate actions.
        /// </summary>
        private ValidatableObject<FlightTypeSelector> _flightTypeSelector;

        public ValidatableObject<FlightTypeSelector> FlightTypeSelector
        {
            get => _flightTypeSelector;
            set => SetProperty(ref _flightTypeSelector, value);
        }

        private ValidatableObject<MasterLocation> _startingDestination;

        public ValidatableObject<MasterLocation> StartingDestination
        {
            get => _startingDestination;
            set => SetProperty(ref _startingDestination, value);
        }

        private ValidatableObject<MasterLocation> _endingDestination;

        public ValidatableObject<MasterLocation> EndingDestination
        {
            get => _endingDestination;
            set => SetProperty(ref _endingDestination, value);
        }

        private ValidatableObject<DateTime?> _departureDate;

        public ValidatableObject<DateTime?> DepartureDate
        {
            get => _departureDate;
            set => SetProperty(ref _departureDate, value);
        }


        private ValidatableObject<DateTime?> _returnDate;

        public ValidatableObject<DateTime?> ReturnDate
        {
            get => _returnDate;
            set => SetProperty(ref _returnDate, value);
        }

        private ValidatableObject<Cabin> _cabinType;

        public ValidatableObject<Cabin> CabinType
        {
            get => _cabinType;
            set => SetProperty(ref _cabinType, value);
        }

        private ValidatableObject<TicketOptionType> _ticketOption;

        public ValidatableObject<TicketOptionType> TicketOption
        {
            get => _ticketOption;
            set => SetProperty(ref _ticketOption, value);
        }

        private ValidatableObject<FlightConnection> _flightConnection;

        public ValidatableObject<FlightConnection> FlightConnection
        {
            get => _flightConnection;
            set => SetProperty(ref _flightConnection, value);
        }

        private ValidatableObject<TicketGroup> _ticketGroup;

        public ValidatableObject<TicketGroup> TicketGroup
        {
            get => _ticketGroup;
            set => SetProperty(ref _ticketGroup, value);
        }

        /// <summary>
        /// A plain flag with no rule. The only place in this class that writes it is
        /// SetMultiCityDefaultSearch, which sets it to false.
        /// </summary>
        private bool _showTicketGroup;

        public bool ShowTicketGroup
        {
            get => _showTicketGroup;
            set => SetProperty(ref _showTicketGroup, value);
        }

        /// <summary>
        /// Clears the search values but leaves FlightTypeSelector and ShowTicketGroup untouched. It
        /// preselects a first ticket group with Id 1 and display text "Flight 1", and the
        /// TicketGroup rule reads that Id. It writes through the wrappers, so it needs
        /// setupProperties to have run, which the constructor does.
        /// </summary>
        public void SetDefaultSearch()
        {
            StartingDestination.Value = null;
            EndingDestination.Value = null;
            DepartureDate.Value = null;
            ReturnDate.Value = null;
            ReturnDate.Value = null;
            CabinType.Value = null;
            TicketOption.Value = null;
            FlightConnection.Value = null;
            TicketGroup.Value = new TicketGroup { Id = 1, DisplayValue = "Flight 1" };
        }

        /// <summary>
        /// Unlike SetDefaultSearch, this also sets the flight type and the ticket group to null,
        /// rather than to a first group, and sets ShowTicketGroup to false.
        /// </summary>
        public void SetMultiCityDefaultSearch()
        {
            FlightTypeSelector.Value = null;
            StartingDestination.Value = null;
            EndingDestination.Value = null;
            DepartureDate.Value = null;
            ReturnDate.Value = null;
            ReturnDate.Value = null;
            CabinType.Value = null;
            TicketOption.Value = null;
            FlightConnection.Value = null;
            TicketGroup.Value = null;
            ShowTicketGroup = false;
        }

        /// <summary>
        /// Every action runs before the results are combined. That way each field gets its own
        /// validation pass, and so its own messages, even after an earlier field fails. Chaining
        /// the calls directly with &amp;&amp; would stop at the first failing field. TicketGroup is
        /// not checked here.
        /// </summary>
        public override bool Validate()
        {
            var isValidFlightTypeSelector = ValidateFlightTypeSelectorAction();
            var isValidStartingDestination = ValidateStartingDestinationAction();
            var isValidEndingDestination = ValidateEndingDestinationAction();
            var isValidDepartureDate = ValidateDepartureDateAction();
            var isValidReturnDate = ValidateReturnDateAction();
            var isValidCabinType = ValidateCabinTypeAction();
            var isValidTicketOption = ValidateTicketOptionsAction();
            var isValidFlightConnection = ValidateFlightConnectionsAction();

            var isValid = isValidFlightTypeSelector
                       && isValidStartingDestination
                       && isValidEndingDestination
                       && isValidDepartureDate
                       && isValidReturnDate
                       && isValidCabinType
                       && isValidTicketOption
                       && isValidFlightConnection;

            return isValid;
        }

        /// <summary>
        /// Follows the same pattern as Validate but leaves out ReturnDate, so a search with no
        /// return date can still pass.
        /// </summary>
        public bool ValidateOneWay()
        {
            var isValidFlightTypeSelector = ValidateFlightTypeSelectorAction();
            var isValidStartingDestination = ValidateStartingDestinationAction();
            var isValidEndingDestination = ValidateEndingDestinationAction();
            var isValidDepartureDate = ValidateDepartureDateAction();
            var isValidCabinType = ValidateCabinTypeAction();
            var isValidTicketOption = ValidateTicketOptionsAction();
            var isValidFlightConnection = ValidateFlightConnectionsAction();

            var isValid = isValidFlightTypeSelector
                       && isValidStartingDestination
                       && isValidEndingDestination
                       && isValidDepartureDate
                       && isValidCabinType
                       && isValidTicketOption
                       && isValidFlightConnection;

            return isValid;
        }

        /// <summary>
        /// Checks TicketGroup and skips both FlightTypeSelector and ReturnDate. So a cleared flight
        /// type, as left by SetMultiCityDefaultSearch, does not count against this check.
        /// </summary>
        public bool ValidateMultiCity()
        {
            var isValidStartingDestination = ValidateStartingDestinationAction();
            var isValidEndingDestination = ValidateEndingDestinationAction();
            var isValidDepartureDate = ValidateDepartureDateAction();
            var isValidCabinType = ValidateCabinTypeAction();
            var isValidTicketOption = ValidateTicketOptionsAction();
            var isValidFlightConnection = ValidateFlightConnectionsAction();
            var isValidTicketGroup = ValidateTicketGroupAction();

            var isValid = isValidStartingDestination
                       && isValidEndingDestination
                       && isValidDepartureDate
                       && isValidCabinType
                       && isValidTicketOption
                       && isValidFlightConnection
                       && isValidTicketGroup;

            return isValid;
        }

        /// <summary>
        /// Builds one wrapper per field. Each gets a placeholder, a DelegateCommand that reruns
        /// that field's validate action, SegmentGuid as ContextId, and its property name through
        /// nameof, so the name follows a rename. All nine wrappers share SegmentGuid. None of them
        /// uses SectorGuid or the additional GUIDs.
        /// </summary>
        void setupProperties()
        {
            FlightTypeSelector = new ValidatableObject<FlightTypeSelector>
            {
                Placeholder = "Flight Type",
                ValidationCommand = new DelegateCommand(() => ValidateFlightTypeSelectorAction()),
                Instructions = "Tap to update",
                ContextId = SegmentGuid,
                PropertyName = nameof(FlightTypeSelector)
            };
            StartingDestination = new ValidatableObject<MasterLocation>
            {
                Placeholder = "Flying From",
                ValidationCommand = new DelegateCommand(() => ValidateStartingDestinationAction()),
                Instructions = "Tap to update",
                ContextId = SegmentGuid,
                PropertyName = nameof(StartingDestination)
            };
            EndingDestination = new ValidatableObject<MasterLocation>
            {
                Placeholder = "Flying To",
                ValidationCommand = new DelegateCommand(() => ValidateEndingDestinationAction()),
                Instructions = "Tap to update",
                ContextId = SegmentGuid,
                PropertyName = nameof(EndingDestination)
            };
            DepartureDate = new ValidatableObject<DateTime?>
            {
                Placeholder = "Departure Date",
                ValidationCommand = new DelegateCommand(() => ValidateDepartureDateAction()),
                Instructions = "Tap to update",
                ContextId = SegmentGuid,
                PropertyName = nameof(DepartureDate)
            };
            ReturnDate = new ValidatableObject<DateTime?>
            {
                Placeholder = "Return Date",
                ValidationCommand = new DelegateCommand(() => ValidateReturnDateAction()),
                Instructions = "Tap to update",
                ContextId = SegmentGuid,
                PropertyName = nameof(ReturnDate)
            };
            CabinType = new ValidatableObject<Cabin>
            {
                Placeholder = "Preferred Cabin/Class",
                ValidationCommand = new DelegateCommand(() => ValidateCabinTypeAction()),
                Instructions = "Tap to update",
                ContextId = SegmentGuid,
                PropertyName = nameof(CabinType)
            };
            // This wrapper and the FlightConnection one are given no Instructions text, unlike the
            // others.
            TicketOption = new ValidatableObject<TicketOptionType>
            {
                Placeholder = "Ticket Options",
                ValidationCommand = new DelegateCommand(() => ValidateTicketOptionsAction()),
                ContextId = SegmentGuid,
                PropertyName = nameof(TicketOption)
            };
            FlightConnection = new ValidatableObject<FlightConnection>
            {
                Placeholder = "Flight Connections",
                ValidationCommand = new DelegateCommand(() => ValidateFlightConnectionsAction()),
                ContextId = SegmentGuid,
                PropertyName = nameof(FlightConnection)
            };

            TicketGroup = new ValidatableObject<TicketGroup>
            {
                Placeholder = "Ticket Group",
                ValidationCommand = new DelegateCommand(() => ValidateTicketGroupAction()),
                Instructions = "Tap to update",
                ContextId = SegmentGuid,
                PropertyName = nameof(TicketGroup)
            };
            // Must come last because AddValidations adds rules to the Validations lists of the
            // wrappers created above.
            AddValidations();
        }

        #region Control Validations

        /// <summary>
        /// Each call appends one more rule to each list. Calling it again after setupProperties
        /// would leave every field carrying its rule twice, and each message would come up once per
        /// copy.
        /// </summary>
        public override void AddValidations()
        {
            // The property to check is named by a string (Id, or Type on the segment items), so renaming it is
            // not caught by the compiler.
            FlightTypeSelector.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select your required flight type", PropertyToCheckName = "Type" });
            StartingDestination.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select your starting Airport", PropertyToCheckName = "Id" });
            EndingDestination.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select your destination Airport", PropertyToCheckName = "Id" });
            // The dates use IsDateTimeRule on the nullable value instead of a property check,
            // since DateTime? has no Id or Type property to name.
            DepartureDate.Validations.Add(new IsDateTimeRule { ValidationMessage = "Select your departure date" });
            ReturnDate.Validations.Add(new IsDateTimeRule { ValidationMessage = "Select your return date" });
            CabinType.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select your preferred cabin/class", PropertyToCheckName = "Id" });
            TicketOption.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select your preferred ticket option", PropertyToCheckName = "Type" });
            FlightConnection.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select your preferred number of connections", PropertyToCheckName = "Type" });

            TicketGroup.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select your preferred number of connections", PropertyToCheckName = "Id" });
        }

        /// <summary>
        /// Each action returns the wrapper's own Validate result. The same method serves two
        /// callers: the wrapper's ValidationCommand, which discards the result, and the aggregate
        /// Validate methods, which combine the results.
        /// </summary>
        public bool ValidateFlightTypeSelectorAction()
        {
            return FlightTypeSelector.Validate();
        }

        public bool ValidateStartingDestinationAction()
        {
            return StartingDestination.Validate();
        }

        public bool ValidateEndingDestinationAction()
        {
            return EndingDestination.Validate();
        }

        public bool ValidateDepartureDateAction()
        {
            return DepartureDate.Validate();
        }

        public bool ValidateReturnDateAction()
        {
            return ReturnDate.Validate();
        }

        public bool ValidateCabinTypeAction()
        {
            return CabinType.Validate();
        }

        public bool ValidateTicketOptionsAction()
        {
            return TicketOption.Validate();
        }

        public bool ValidateFlightConnectionsAction()
        {
            return FlightConnection.Validate();
        }

        /// <summary>
        /// Only ValidateMultiCity and the TicketGroup command call this. Validate and
        /// ValidateOneWay leave the ticket group unchecked.
        /// </summary>
        public bool ValidateTicketGroupAction()
        {
            return TicketGroup.Validate();
        }

        #endregion
    }
}
