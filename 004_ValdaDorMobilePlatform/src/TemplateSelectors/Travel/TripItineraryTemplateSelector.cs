/*
 * Picks an itinerary row template from a travel cart item's sector type. Air and
 * alternative-flight items are further split by their flight's connecting-flight count, while
 * hotel, car and transfer get their own templates. Anything else falls back to the air template.
 */
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Travel
{
    public class TripItineraryTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AirTemplate { get; set; }

        public DataTemplate ConnectingFlightTemplate { get; set; }

        public DataTemplate HotelTemplate { get; set; }

        public DataTemplate CarTemplate { get; set; }

        public DataTemplate TransferTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is TravelCartItem cartItem)
            {
                switch (cartItem.Sector?.Type)
                {
                    case SectorType.Air:
                    case SectorType.AlternativeFlight:
                        // The cast throws InvalidCastException if an air or alternative-flight
                        // item is not an AirCartItem. A count of two or more selects the
                        // connecting template, while zero or one uses the plain air template.
                        if (((AirCartItem) cartItem).Flight.ConnectingFlights.Count > 1)
                        {
                            return ConnectingFlightTemplate;
                        }
                        else
                        {
                            return AirTemplate;
                        }
                    case SectorType.Hotel:
                        return HotelTemplate;
                    case SectorType.Car:
                        return CarTemplate;
                    case SectorType.Transfer:
                        return TransferTemplate;
                    default:
                        return AirTemplate; // Unknown passed back, stability
                }
            }

            return AirTemplate; // Non-types returned, stability
        }
    }
}
