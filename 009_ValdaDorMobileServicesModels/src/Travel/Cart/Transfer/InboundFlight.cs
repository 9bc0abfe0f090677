/*
 * The flight a transfer meets: its number and the airline's code and name.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Transfer
{
    public class InboundFlight
    {
        public string FlightNumber { get; set; }
        public string VendorCode { get; set; }
        public string VendorName { get; set; }
    }
}
