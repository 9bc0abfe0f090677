/*
 * Declares settlement-card REST calls scoped by the session Guid. The default-card call takes
 * includeExpired before includeInactive, the reverse of IPaymentRepository's order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Payment;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for settlement cards.
    /// </summary>
    public interface IPaymentServiceClient
    {
        Task<SettlementCard> GetDefaultSettlementCard(Guid sessionGuid, bool includeExpired, bool includeInactive);
        Task<List<SettlementCard>> GetSettlementCardList(Guid sessionGuid, CardOptions options);
    }
}
