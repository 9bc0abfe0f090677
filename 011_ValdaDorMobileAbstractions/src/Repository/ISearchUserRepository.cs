using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// User lookups by id and by search text.
    /// </summary>
    public interface ISearchUserRepository
    {
        Task<Result<UserBasicDetail>> SearchUserById(int userId);
        Task<Result<List<UserSearchView>>> SearchAllUsers(string searchValue);
    }
}
