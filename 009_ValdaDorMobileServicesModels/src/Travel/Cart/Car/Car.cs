/*
 * A car rental as booked: the vendor, address and date at each end of the rental, the car's ACRISS
 * parts, its prices and its travellers. Pick-up and drop-off each have their own vendor and
 * address, so the two ends can be different branches. DiscountedTotal extends Total with Percent
 * and Saving.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Car
{
    public class Car
    {
        public string Description { get; set; }
        public CarVendor PickUpVendor { get; set; }
        public Address DeliveryAddress { get; set; }
        public DateTime PickupDate { get; set; }
        public CarVendor DropOffVendor { get; set; }
        public Address CollectionAddress { get; set; }
        public DateTime DropOffDate { get; set; }
        public string CarType { get; set; }
        public AcrissType CategoryType { get; set; }
        public AcrissType FuelAirConType { get; set; }
        public AcrissType TransmissionType { get; set; }
        public AcrissType BodyType { get; set; }
        public Total Total { get; set; }
        public DiscountedTotal DiscountedTotal { get; set; }
        public List<TravellerBase> Travellers { get; set; }
        public List<CarExtra> Extras { get; set; }
        /// <summary>
        /// PayLaterAmount is a plain decimal, so zero cannot be told apart from a value that was
        /// never set.
        /// </summary>
        public decimal PayLaterAmount { get; set; }
    }
}
