/*
 * A tax amount carrying every Total field plus a Description.
 */
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    public class AirportTax : Total
    {
        public string Description { get; set; }
    }
}
