/*
 * Declares travel REST calls in Services models, and each takes the session Guid first. Traveller,
 * cabin and airport searches take free text and return plain lists, while session creation and
 * policy application wrap their result in RequestOutcome. Policy is applied for a business unit id
 * and a list of Services Shared travellers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Models.Policy;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Air;
using ValdaDor.Mobile.Services.Models.Travel.Session;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for travellers, cabins, airports, travel sessions and policies.
    /// </summary>
    public interface ITravelServiceClient
    {
        Task<List<ValdaDor.Mobile.Services.Models.Shared.Traveller>> SearchTravellers(Guid sessionUid, string searchValue);
        Task<List<Cabin>> GetCabins(Guid sessionUid, string searchValue);
        Task<List<MasterLocation>> GetAllAirports(Guid sessionUid);
        Task<List<MasterLocation>> GetDefaultAirports(Guid sessionUid);
        Task<List<MasterLocation>> SearchAirports(Guid sessionUid, string searchValue);
        Task<RequestOutcome<TravelSession>> CreateNewTravelSession(Guid sessionUid);
        Task<RequestOutcome<PolicyGroup>> ApplyPolicy(Guid sessionUid, int businessUnitId, List<ValdaDor.Mobile.Services.Models.Shared.Traveller> travellers);
    }
}
