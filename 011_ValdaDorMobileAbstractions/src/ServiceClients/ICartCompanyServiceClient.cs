using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Comments;
using ValdaDor.Mobile.Services.Models.Company;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for a company's comment rules and applied booking rules.
    /// </summary>
    public interface ICartCompanyServiceClient
    {
        Task<RequestOutcome<List<CommentRule>>> GetComments(Guid sessionUid, CommentSearchOptions searchOptions);
        Task<RequestOutcome<CompanyRules>> GetAppliedCompanyRules(Guid sessionUid);
    }
}
