/*
 * Flattens one cart item into a single row for an itinerary. It holds cart-level details, the
 * item's status and dates, fields for air, car, hotel and transfer items, and the traveller. Every
 * item kind shares this one type, so fields that do not apply to an item keep their defaults:
 * empty strings, -1 ids, false, or fresh empty objects. It is a plain class with no change
 * notification, so a bound view does not see later assignments. Every reference field starts with
 * its own instance, so no member is null except CarPickUpLogo unless a caller assigns null.
 */
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Transfer;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary
{
    public class TravelCartSummary
    {
       
        #region Private Variables
        
        private int _id = -1;
        /// <summary>
        /// Guid.NewGuid() runs for each instance, so every new summary gets its own random
        /// CartGuid, ApprovalGuid and SegmentGuid. Two summaries for the same cart do not share
        /// these values until the real ones are assigned, so code matching items by these Guids
        /// depends on that assignment.
        /// </summary>
        private Guid _cartGuid = Guid.NewGuid();
        /// <summary>
        /// Status&lt;T&gt; is generic over the enum, so cart status and item status use the same
        /// wrapper with different enums.
        /// </summary>
        private Status<CartStatusType> _cartStatus = new Status<CartStatusType>();
        private string _tripName = "";
        private string _tripReference = "";
        private Guid _approvalGuid = Guid.NewGuid();
        /// <summary>
        /// LastTravelDate, ItemStartDate and ItemEndDate all take DateTime.Now (local time) at
        /// construction, so an unfilled item shows a start and end at about the same instant, and
        /// nothing checks that the end follows the start.
        /// </summary>
        private DateTime _lastTravelDate = DateTime.Now;
        /// <summary>
        /// ItemNumber and ParentItemNumber are shorts, so they are limited to -32768 to 32767, and
        /// both start at -1 until set.
        /// </summary>
        private short _itemNumber = -1;
        private Status<CartItemStatusType> _itemStatus = new Status<CartItemStatusType>();
        private decimal _quantity = 0;
        private Guid _segmentGuid = Guid.NewGuid();
        private short _parentItemNumber = -1;
        private Sector _sector = new Sector();
        /// <summary>
        /// Sector, like Vendor, starts as a new empty instance; the car pick-up details have their
        /// own flat fields below, separate from this Vendor.
        /// </summary>
        private Vendor _vendor = new Vendor();
        private string _orderNumber = "";
        private string _confirmationNumber = "";
        private DateTime _itemStartDate = DateTime.Now;
        private DateTime _itemEndDate = DateTime.Now;

        // Air
        private string _ticketNumber = "";
        /// <summary>
        /// The air fields hold strings such as codes, names and the route as given; nothing here
        /// parses or validates them.
        /// </summary>
        private string _startLocationCode = "";
        private string _startLocationName = "";
        private string _endLocationCode = "";
        private string _endLocationName = "";
        private string _flightNumber = "";
        private string _checkInTerminal = "";
        private string _aircraftType = "";
        private string _flightRoute = "";
        private string _flightCarrierLogo = "";
        /// <summary>
        /// CabinId and CabinDescription are plain values rather than a Cabin reference, so they do
        /// not follow later changes to any Cabin object.
        /// </summary>
        private int _cabinId = -1;
        private string _cabinDescription = "";

        // Car
        private int _carPickUpId = -1;
        /// <summary>
        /// CarPickUpLogo is the only member that starts null, so readers get null, not an empty
        /// array, when no logo was set.
        /// </summary>
        private byte[] _carPickUpLogo = null;
        /// <summary>
        /// This flag is stored on its own and is not worked out from CarPickUpLogo, so the flag and
        /// the bytes can disagree unless both are set together.
        /// </summary>
        private bool _hasPickUpLogo = false;
        private string _carPickUpName = "";
        private string _carPickUpEmailAddress = "";
        private string _carPickUpEmergencyNumber1 = "";
        private string _carPickUpAddress1 = "";
        
        // These are generic so Hotel and Car can use them
        private string _carDescription = ""; // Hotel and Car
        /// <summary>
        /// Duration starts at TimeSpan.Zero and is not derived from ItemStartDate and ItemEndDate.
        /// For example, a three-night stay still reads Zero here unless the caller assigns it.
        /// </summary>
        private TimeSpan _duration = TimeSpan.Zero; // Hotel and Car

        // Transfer
        private Address _transferPickUpLocation = new Address();
        /// <summary>
        /// Pick-up and drop-off locations are separate Address instances, so editing one never
        /// changes the other.
        /// </summary>
        private Address _transferDropOffLocation = new Address();
        /// <summary>
        /// Transfer dates and times are four separate strings rather than DateTime values, so no
        /// parsing, time zone or ordering rules apply to them here.
        /// </summary>
        private string _transferPickUpDate = "";
        private string _transferPickUpTime = "";
        private string _transferDropOffDate = "";
        private string _transferDropOffTime = "";
        private string _transferMeetingPlace = "";
        /// <summary>
        /// Starts as an InboundFlight with empty strings rather than null, so its members can be
        /// read without a null check.
        /// </summary>
        private InboundFlight _transferInboundFlight = new InboundFlight();

        // Traveller
        private User _traveller = new User();

        #endregion

        #region Public Accessors

        #region Cart Related

        public int Id
        {
            get => _id;
            set => _id = value;
        }

        public Status<CartStatusType> CartStatus
        {
            get => _cartStatus;
            set => _cartStatus = value;
        }

        public Guid CartGuid
        {
            get => _cartGuid;
            set => _cartGuid = value;
        }

        public string TripName
        {
            get => _tripName;
            set => _tripName = value;
        }

        public string TripReference
        {
            get => _tripReference;
            set => _tripReference = value;
        }

        public Guid ApprovalGuid
        {
            get => _approvalGuid;
            set => _approvalGuid = value;
        }

        public DateTime LastTravelDate
        {
            get => _lastTravelDate;
            set => _lastTravelDate = value;
        }

        #endregion

        #region Cart Item Related

        public short ItemNumber
        {
            get => _itemNumber;
            set => _itemNumber = value;
        }

        public Status<CartItemStatusType> ItemStatus
        {
            get => _itemStatus;
            set => _itemStatus = value;
        }

        public decimal Quantity
        {
            get => _quantity;
            set => _quantity = value;
        }

        public Guid SegmentGuid
        {
            get => _segmentGuid;
            set => _segmentGuid = value;
        }

        public short ParentItemNumber
        {
            get => _parentItemNumber;
            set => _parentItemNumber = value;
        }

        public Sector Sector
        {
            get => _sector;
            set => _sector = value;
        }

        public Vendor Vendor
        {
            get => _vendor;
            set => _vendor = value;
        }

        public string OrderNumber
        {
            get => _orderNumber;
            set => _orderNumber = value;
        }

        public string ConfirmationNumber
        {
            get => _confirmationNumber;
            set => _confirmationNumber = value;
        }

        public DateTime ItemStartDate
        {
            get => _itemStartDate;
            set => _itemStartDate = value;
        }

        public DateTime ItemEndDate
        {
            get => _itemEndDate;
            set => _itemEndDate = value;
        }

        #endregion

        #region Air

        public string TicketNumber
        {
            get => _ticketNumber;
            set => _ticketNumber = value;
        }

        public string StartLocationCode
        {
            get => _startLocationCode;
            set => _startLocationCode = value;
        }

        public string StartLocationName
        {
            get => _startLocationName;
            set => _startLocationName = value;
        }

        public string EndLocationCode
        {
            get => _endLocationCode;
            set => _endLocationCode = value;
        }

        public string EndLocationName
        {
            get => _endLocationName;
            set => _endLocationName = value;
        }

        public string FlightNumber
        {
            get => _flightNumber;
            set => _flightNumber = value;
        }

        public string CheckInTerminal
        {
            get => _checkInTerminal;
            set => _checkInTerminal = value;
        }

        public string AircraftType
        {
            get => _aircraftType;
            set => _aircraftType = value;
        }

        public string FlightRoute
        {
            get => _flightRoute;
            set => _flightRoute = value;
        }

        public string FlightCarrierLogo
        {
            get => _flightCarrierLogo;
            set => _flightCarrierLogo = value;
        }

        public int CabinId
        {
            get => _cabinId;
            set => _cabinId = value;
        }
        public string CabinDescription
        {
            get => _cabinDescription;
            set => _cabinDescription = value;
        }

        #endregion

        #region Car

        public int CarPickUpId
        {
            get => _carPickUpId;
            set => _carPickUpId = value;
        }

        public byte[] CarPickUpLogo
        {
            get => _carPickUpLogo;
            set => _carPickUpLogo = value;
        }

        /// <summary>
        /// CarHire only - For binding purposes
        /// </summary>
        public bool HasPickUpLogo
        {
            get => _hasPickUpLogo;
            set => _hasPickUpLogo = value;
        }

        public string CarPickUpName
        {
            get => _carPickUpName;
            set => _carPickUpName = value;
        }

        public string CarPickUpEmailAddress
        {
            get => _carPickUpEmailAddress;
            set => _carPickUpEmailAddress = value;
        }

        public string CarPickUpEmergencyNumber1
        {
            get => _carPickUpEmergencyNumber1;
            set => _carPickUpEmergencyNumber1 = value;
        }

        public string CarPickUpAddress1
        {
            get => _carPickUpAddress1;
            set => _carPickUpAddress1 = value;
        }

        #endregion

        #region Hotel and Car

        public string CarDescription
        {
            get => _carDescription;
            set => _carDescription = value;
        }
        public TimeSpan Duration
        {
            get => _duration;
            set => _duration = value;
        }


        #endregion

        #region Transfer

        public string TransferMeetingPlace
        {
            get => _transferMeetingPlace;
            set => _transferMeetingPlace = value;
        }

        public InboundFlight TransferInboundFlight
        {
            get => _transferInboundFlight;
            set => _transferInboundFlight = value;
        }

        public Address TransferPickUpLocation
        {
            get => _transferPickUpLocation;
            set => _transferPickUpLocation = value;
        }

        public Address TransferDropOffLocation
        {
            get => _transferDropOffLocation;
            set => _transferDropOffLocation = value;
        }

        /// <summary>
        /// Returns the stored text unchanged; a caller that needs a date or time must parse it.
        /// </summary>
        public string TransferPickUpDate
        {
            get => _transferPickUpDate;
            set => _transferPickUpDate = value;
        }

        public string TransferPickUpTime
        {
            get => _transferPickUpTime;
            set => _transferPickUpTime = value;
        }

        public string TransferDropOffDate
        {
            get => _transferDropOffDate;
            set => _transferDropOffDate = value;
        }

        public string TransferDropOffTime
        {
            get => _transferDropOffTime;
            set => _transferDropOffTime = value;
        }

        #endregion

        #region User

        /// <summary>
        /// Traveller is a User, a different type from the TravellerBase items held by Car and Room.
        /// </summary>
        public User Traveller
        {
            get => _traveller;
            set => _traveller = value;
        }

        #endregion

        #endregion
    }
}
