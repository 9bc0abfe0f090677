/*
 * Car cart item that adds the car details.
 */
using ValdaDor.Mobile.Services.Models.Travel.Cart.Car;

namespace ValdaDor.Mobile.Services.Models.Cart.CartItemType
{
    public class CarCartItem : TravelCartItem
    {
        public Car Car { get; set; }
    }
}
