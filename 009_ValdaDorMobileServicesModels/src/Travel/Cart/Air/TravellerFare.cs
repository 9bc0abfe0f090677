/*
 * Extends TravellerBase with a traveller's discount key, ancillaries, a total and a discounted
 * total. The Ancillaries list stays null until it is assigned.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    public class TravellerFare : TravellerBase
    {
        public string DiscountKey { get; set; }
        public List<Ancillary> Ancillaries { get; set; }
        public Total Total { get; set; }
        public DiscountedTotal DiscountedTotal { get; set; }
    }
}
