/*
 * A room rate's Id and whether it needs payment beforehand.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Hotel
{
    public class OccupancyRate
    {
        public int Id { get; set; }
        public bool RequiresPrePayment { get; set; }
    }
}
