/*
 * Gathers one car hire booking: pick-up and drop-off vendors, addresses and dates, vehicle type
 * codes, prices, travellers, extras and schedule. It is a plain class without change notification,
 * so a bound view sees only the values present when it reads them. Every reference field gets its
 * own new instance, so a fresh Car has no null members until a caller assigns null.
 */
using System;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car
{
    public class Car
    {

        #region Private Members
        private string _description = "";
        private CarVendor _pickUpVendor = new CarVendor();
        /// <summary>
        /// DeliveryAddress and CollectionAddress are separate objects from the vendors' own Address
        /// members, so setting one never changes the other.
        /// </summary>
        private Address _deliveryAddress = new Address();
        /// <summary>
        /// Both dates take DateTime.Now (local time) when the Car is built. An unassigned booking
        /// therefore shows pick-up and drop-off at about the same instant, and nothing here checks
        /// that drop-off follows pick-up.
        /// </summary>
        private DateTime _pickupDate = DateTime.Now;
        private CarVendor _dropOffVendor = new CarVendor();
        private Address _collectionAddress = new Address();
        private DateTime _dropOffDate = DateTime.Now;
        /// <summary>
        /// CarType is a free string kept alongside the four AcrissType members below, with no link
        /// between them.
        /// </summary>
        private string _carType = string.Empty;
        /// <summary>
        /// There are four separate AcrissType instances, one per aspect of the vehicle, so editing
        /// one does not affect the others.
        /// </summary>
        private AcrissType _categoryType = new AcrissType();
        private AcrissType _fuelAirConType = new AcrissType();
        private AcrissType _transmissionType = new AcrissType();
        private AcrissType _bodyType = new AcrissType();
        /// <summary>
        /// Total and DiscountedTotal are independent objects, and nothing in Car derives one from
        /// the other.
        /// </summary>
        private Total _total = new Total();
        private DiscountedTotal _discountedTotal = new DiscountedTotal();
        /// <summary>
        /// Both collections change only by assignment here; adding or removing items raises
        /// CollectionChanged from the collection itself.
        /// </summary>
        private ObservableCollection<TravellerBase> _travellers = new ObservableCollection<TravellerBase>();
        private ObservableCollection<CarExtra> _extras = new ObservableCollection<CarExtra>();
        private Schedule _schedule = new Schedule();
        /// <summary>
        /// A decimal amount that starts at 0 and is held separately from Total.
        /// </summary>
        private decimal _payLaterAmount = 0;
        #endregion

        #region Public Accessors

        public string Description
        {
            get => _description;
            set => _description = value;
        }
        public CarVendor PickUpVendor
        {
            get => _pickUpVendor;
            set => _pickUpVendor = value;
        }
        public Address DeliveryAddress
        {
            get => _deliveryAddress;
            set => _deliveryAddress = value;
        }
        public DateTime PickupDate
        {
            get => _pickupDate;
            set => _pickupDate = value;
        }
        public CarVendor DropOffVendor
        {
            get => _dropOffVendor;
            set => _dropOffVendor = value;
        }
        public Address CollectionAddress
        {
            get => _collectionAddress;
            set => _collectionAddress = value;
        }
        public DateTime DropOffDate
        {
            get => _dropOffDate;
            set => _dropOffDate = value;
        }
        public string CarType
        {
            get => _carType;
            set => _carType = value;
        }
        public AcrissType CategoryType
        {
            get => _categoryType;
            set => _categoryType = value;
        }
        public AcrissType FuelAirConType
        {
            get => _fuelAirConType;
            set => _fuelAirConType = value;
        }
        public AcrissType TransmissionType
        {
            get => _transmissionType;
            set => _transmissionType = value;
        }
        public AcrissType BodyType
        {
            get => _bodyType;
            set => _bodyType = value;
        }
        public Total Total
        {
            get => _total;
            set => _total = value;
        }
        public DiscountedTotal DiscountedTotal
        {
            get => _discountedTotal;
            set => _discountedTotal = value;
        }
        public ObservableCollection<TravellerBase> Travellers
        {
            get => _travellers;
            set => _travellers = value;
        }
        public ObservableCollection<CarExtra> Extras
        {
            get => _extras;
            set => _extras = value;
        }
        public Schedule Schedule
        {
            get => _schedule;
            set => _schedule = value;
        }
        public decimal PayLaterAmount
        {
            get => _payLaterAmount;
            set => _payLaterAmount = value;
        }
        #endregion
    }
}
