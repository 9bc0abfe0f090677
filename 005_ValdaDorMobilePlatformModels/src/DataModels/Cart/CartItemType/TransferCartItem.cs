/*
 * A travel cart line for a transfer. It adds a meeting place, an inbound flight, pick-up and
 * drop-off addresses with their dates and times, its own totals and a traveller list. Every
 * reference property starts with a new instance or an empty collection, and every string starts
 * empty.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Transfer;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using InboundFlight = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Transfer.InboundFlight;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType
{
    public class TransferCartItem : TravelCartItem
    {
        private string _meetingPlace = string.Empty;
        public string MeetingPlace
        {
            get => _meetingPlace;
            set => SetProperty(ref _meetingPlace, value);
        }

        private InboundFlight _inboundFlight = new InboundFlight();
        public InboundFlight InboundFlight
        {
            get => _inboundFlight;
            set => SetProperty(ref _inboundFlight, value);
        }

        private Address _pickUpLocation = new Address();
        public Address PickUpLocation
        {
            get => _pickUpLocation;
            set => SetProperty(ref _pickUpLocation, value);
        }

        private Address _dropOffLocation = new Address();
        public Address DropOffLocation
        {
            get => _dropOffLocation;
            set => SetProperty(ref _dropOffLocation, value);
        }

        /// <summary>
        /// The dates and times are kept as free strings. Nothing here parses them or checks their
        /// format or their order, so a drop-off may read earlier than the pick-up.
        /// </summary>
        private string _pickUpDate = string.Empty;
        public string PickUpDate
        {
            get => _pickUpDate;
            set => SetProperty(ref _pickUpDate, value);
        }

        private string _pickUpTime = string.Empty;
        public string PickUpTime
        {
            get => _pickUpTime;
            set => SetProperty(ref _pickUpTime, value);
        }

        private string _dropOffDate = string.Empty;
        public string DropOffDate
        {
            get => _dropOffDate;
            set => SetProperty(ref _dropOffDate, value);
        }

        private string _dropOffTime = string.Empty;
        public string DropOffTime
        {
            get => _dropOffTime;
            set => SetProperty(ref _dropOffTime, value);
        }

        /// <summary>
        /// These totals belong to this item. Nothing recomputes them from the discounted total or
        /// rolls them into the cart's Total.
        /// </summary>
        private Total _total = new Total();
        public Total Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }

        private DiscountedTotal _discountedTotal = new DiscountedTotal();
        public DiscountedTotal DiscountedTotal
        {
            get => _discountedTotal;
            set => SetProperty(ref _discountedTotal, value);
        }

        /// <summary>
        /// The traveller list starts empty. Adding to it raises CollectionChanged, while replacing
        /// it raises PropertyChanged.
        /// </summary>
        private ObservableCollection<TravellerBase> _travellers = new ObservableCollection<TravellerBase>();
        public ObservableCollection<TravellerBase> Travellers
        {
            get => _travellers;
            set => SetProperty(ref _travellers, value);
        }
    }
}
