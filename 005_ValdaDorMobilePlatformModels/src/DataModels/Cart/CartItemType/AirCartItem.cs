/*
 * Flight booking entry in a travel cart: holds one Flight and its airport taxes, both created
 * empty so they are never null until replaced.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType
{
    public class AirCartItem : TravelCartItem
    {
        private Flight _flight = new Flight();
        /// <summary>
        /// Adding or removing taxes raises only CollectionChanged; assigning a new collection
        /// raises PropertyChanged.
        /// </summary>
        private ObservableCollection<AirportTax> _airportTaxes
            = new ObservableCollection<AirportTax>();

        public Flight Flight
        {
            get => _flight;
            set => SetProperty(ref _flight, value);
        }
        public ObservableCollection<AirportTax> AirportTaxes
        {
            get => _airportTaxes;
            set => SetProperty(ref _airportTaxes, value);
        }
    }
}
