/*
 * Declares user lookups scoped by the session Guid. A lookup by id returns only a string, while
 * the other two return lists of UserSearchView, matched from a view object or from search text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.User;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for user lookups.
    /// </summary>
    public interface ISearchUserServiceClient
    {
        Task<string> SearchUserById(Guid sessionUid, int userId);
        Task<List<UserSearchView>> SearchUsersExactOr(Guid sessionUid, UserSearchView view);
        Task<List<UserSearchView>> SearchAllUsers(Guid sessionUid, string searchValue);
    }
}
