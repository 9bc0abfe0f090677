/*
 * Car hire entry in a travel cart, holding one Car that starts as a new instance rather than null.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType
{
    public class CarCartItem : TravelCartItem
    {
        private Car _car = new Car();

        public Car Car
        {
            get => _car;
            set => SetProperty(ref _car, value);
        }
    }
}
