/*
 * Adds a discount key and a list of air-cart Ancillary items to a traveller id. This is one entry
 * in a flight sector's Discounts.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Air;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors
{
    public class TravellerDiscount : Traveller
    {
        public string DiscountKey { get; set; }

        public List<Ancillary> Ancillaries { get; set; }
    }
}
