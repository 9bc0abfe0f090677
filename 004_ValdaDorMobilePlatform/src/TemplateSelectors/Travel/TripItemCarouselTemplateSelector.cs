/*
 * Chooses a carousel card template for a travel cart summary from its sector type, with air and
 * alternative-flight sectors sharing the air card. Summaries with no sector or an unlisted sector
 * type, and items of other types, fall back to the air card, so no item is rejected.
 */
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Travel
{
    public class TripItemCarouselTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AirCarouselItemTemplate { get; set; }

        public DataTemplate HotelCarouselItemTemplate { get; set; }

        public DataTemplate CarCarouselItemTemplate { get; set; }

        public DataTemplate TransferCarouselItemTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is TravelCartSummary cartItem)
            {
                // A null Sector yields a null type, which matches no case and takes the default
                // air card.
                switch (cartItem.Sector?.Type)
                {
                    case SectorType.Air:
                    case SectorType.AlternativeFlight:
                        return AirCarouselItemTemplate;
                    case SectorType.Hotel:
                        return HotelCarouselItemTemplate;
                    case SectorType.Car:
                        return CarCarouselItemTemplate;
                    case SectorType.Transfer:
                        return TransferCarouselItemTemplate;
                    default:
                        return AirCarouselItemTemplate; // Unknown passed back, stability
                }
            }

            return AirCarouselItemTemplate; // Non-types returned, stability
        }
    }
}
