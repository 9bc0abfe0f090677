using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Availability.Air;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    /// <summary>
    /// The fare booked for a flight; its class is the availability class it was chosen from.
    /// </summary>
    public class Fare
    {
        public int Id { get; set; }
        public string FareNumber { get; set; }
        public FareType Type { get; set; }
        public Class Class { get; set; }
    }
}
