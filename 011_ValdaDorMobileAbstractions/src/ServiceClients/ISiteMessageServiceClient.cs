using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Messages;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for site messages and their read state.
    /// </summary>
    public interface ISiteMessageServiceClient
    {
        Task<List<SiteMessage>> GetSiteMessageList(Guid sessionUid);
        Task<bool> MarkSiteMessageAsRead(Guid sessionUid, int messageId, bool markAsRead);
    }
}
