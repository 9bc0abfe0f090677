/*
 * Contract for place lookups: fetch one place's details by id, or search by text near an optional
 * latitude and longitude.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Google;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Google place lookups and place searches.
    /// </summary>
    public interface IGoogleRepository
    {
        Task<Result<GoogleAddressDetailResult>> GetPlaceById(string placeId);
        /// <summary>
        /// Both coordinates are nullable, so a search may go without a location.
        /// </summary>
        Task<Result<List<GoogleSearchResult>>> GetSearchResults(string searchValue, double? latitude, double? longitude);
    }
}
