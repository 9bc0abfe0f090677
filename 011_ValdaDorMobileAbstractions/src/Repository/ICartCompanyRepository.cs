/*
 * Contract for company cart rules: comment rules filtered by a travel flag and a
 * CommentRequiredType, and the company booking rules; the aliases above pick the DataModels and
 * Enums types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using CommentRule = ValdaDor.Mobile.Platform.Models.DataModels.Comments.CommentRule;
using CompanyRules = ValdaDor.Mobile.Platform.Models.DataModels.Company.CompanyRules;
using CommentRequiredType = ValdaDor.Mobile.Platform.Models.Enums.Comments.CommentRequiredType;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Company comment rules and booking rules for carts.
    /// </summary>
    public interface ICartCompanyRepository
    {
        /// <summary>
        /// isTravel selects travel or non-travel comment rules.
        /// </summary>
        Task<Result<List<CommentRule>>> GetComments(bool isTravel, CommentRequiredType requiredType);
        Task<Result<CompanyRules>> GetBookingRules();
    }
}
