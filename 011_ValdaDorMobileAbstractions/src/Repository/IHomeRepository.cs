/*
 * Declares an async app sync that yields a plain ResultBase and a dashboard fetch returning
 * Result<DashboardDetails>, whose getCached flag defaults to false.
 */
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Misc;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Home screen dashboard and app synchronisation.
    /// </summary>
    public interface IHomeRepository
    {
        Task<ResultBase> SyncApp();
        Task<Result<DashboardDetails>> GetDashboard(bool getCached = false);
    }
}
