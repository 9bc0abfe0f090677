/*
 * Hotel cart item with hotel details, a cancellation policy and meal flags. These default to a new
 * object, an empty string and false.
 */
using ValdaDor.Mobile.Services.Models.Travel.Cart.Hotel;

namespace ValdaDor.Mobile.Services.Models.Cart.CartItemType
{
    public class HotelCartItem : TravelCartItem
    {
        public Hotel Hotel { get; set; } = new Hotel();
        public string CancellationPolicy { get; set; } = string.Empty;
        public bool BreakfastIncluded { get; set; } = false;
        public bool LunchIncluded { get; set; } = false;
        public bool DinnerIncluded { get; set; } = false;
    }
}
