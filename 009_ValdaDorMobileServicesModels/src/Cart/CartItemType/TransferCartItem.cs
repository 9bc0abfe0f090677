/*
 * Transfer cart item: meeting place, inbound flight, pick-up and drop-off addresses and dates,
 * totals, and the travellers.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Transfer;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Cart.CartItemType
{
    public class TransferCartItem : TravelCartItem
    {
        public string MeetingPlace { get; set; }
        public InboundFlight InboundFlight { get; set; }
        public Address PickUpLocation { get; set; }
        public Address DropOffLocation { get; set; }
        public DateTime PickUpDate { get; set; }
        public DateTime DropOffDate { get; set; }
        public DateTime Date { get; set; }
        public Total Total { get; set; }
        public DiscountedTotal DiscountedTotal { get; set; }
        /// <summary>
        /// Travellers has no initializer, so it is null until assigned, as are Total and
        /// DiscountedTotal. The base item's Attachments list, by contrast, starts empty.
        /// </summary>
        public List<TravellerBase> Travellers { get; set; }
    }
}
