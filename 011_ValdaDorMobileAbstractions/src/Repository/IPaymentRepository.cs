/*
 * Declares settlement-card reads in Platform model types, for the default card and for a given
 * list of travellers; both take includeInActive and includeExpired flags that default to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Settlement cards for travel bookings.
    /// </summary>
    public interface IPaymentRepository
    {
        Task<Result<SettlementCard>> GetDefaultSettlementCard(bool includeInActive = false, bool includeExpired = false);
        Task<Result<List<SettlementCard>>> GetSettlementCardList(List<Traveller> travellers, bool includeInActive = false, bool includeExpired = false);
    }
}
