/*
 * Declares Google place and geocode calls that, unlike the other clients, take no session Guid.
 * Place search accepts a null latitude and longitude, but reverse geocoding needs both.
 */
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Google.Geocode;
using ValdaDor.Mobile.Services.Models.Google.PlaceDetails;
using ValdaDor.Mobile.Services.Models.Google.PlaceSearch;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// Google place search, place detail and geocoding calls.
    /// </summary>
    public interface IGoogleServiceClient
    {
        Task<GooglePlaceDetailResult> GetPlaceById(string placeId);
        Task<GooglePlaceSearchResult> GetSearchResults(string searchValue, double? latitude, double? longitude);
        Task<GoogleGeocodeResult> GetAddressByPosition(double latitude, double longitude);
    }
}
