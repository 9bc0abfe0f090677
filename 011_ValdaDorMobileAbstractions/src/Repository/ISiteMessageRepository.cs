using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Site messages shown at start-up and their read state.
    /// </summary>
    public interface ISiteMessageRepository
    {
        Task<Result<List<ValdaDor.Mobile.Platform.Models.DataModels.SiteMessages.SiteMessage>>> GetSiteMessageList();
        Task<ResultBase> MarkMessageAsRead(int messageId, bool markAsRead);
    }
}
