using System.Threading.Tasks;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Login;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Login;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// Calls to the older mobile service for the dashboard statistics.
    /// </summary>
    public interface IHomeServiceClient
    {
        Task<DashboardStatisticsResponseModel> GetDashboardStatistics(string authToken, DashboardStatisticsRequestModel request);
    }
}
