/*
 * Declares two user searches that share one signature: a Platform UserTypes value and search text
 * go in, and a Result list of UserSearch comes out.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// User searches filtered by user type.
    /// </summary>
    public interface ISearchUserCompanyRepository
    {
        Task<Result<List<UserSearch>>> SearchUserByType(ValdaDor.Mobile.Platform.Models.Enums.UserTypes type, string searchValue);
        Task<Result<List<UserSearch>>> SearchCompanyUsersByUserType(ValdaDor.Mobile.Platform.Models.Enums.UserTypes type, string searchValue);
    }
}
