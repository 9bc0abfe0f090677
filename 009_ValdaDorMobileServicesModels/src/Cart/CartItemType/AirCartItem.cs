/*
 * Air cart item that adds airport taxes, which start as an empty list, and the flight details.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Air;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Cart.CartItemType
{
    public class AirCartItem : TravelCartItem
    {
        public List<AirportTax> AirportTaxes { get; set; } = new List<AirportTax>();

        public Flight Flight { get; set; }
    }
}
