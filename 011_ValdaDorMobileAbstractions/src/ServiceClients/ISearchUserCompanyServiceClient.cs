/*
 * Declares user-type searches that return nullable lists of nullable items. Only
 * SearchUserByUsersTypes marks its search text as nullable, and it returns KeyValueIntStr pairs
 * rather than SearchUserCompanyUsersByType items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.User;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for user searches by user type.
    /// </summary>
    public interface ISearchUserCompanyServiceClient
    {
        Task<List<KeyValueIntStr?>?> SearchUserByUsersTypes(Guid sessionUid, UserTypes userType, string? searchValue);
        Task<List<SearchUserCompanyUsersByType?>?> SearchCompanyUsersByUserType(Guid sessionUid, UserTypes userType, string searchValue);
    }
}
