/*
 * Declares company-side searches that return Platform data models through the TPLDataModels alias.
 * Business units are searched within a company, cost centres within a company and business unit,
 * and cart cost centres by business unit alone, which yields allocations rather than plain cost
 * centres.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using TPLDataModels = ValdaDor.Mobile.Platform.Models.DataModels;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Company, business unit and cost centre searches.
    /// </summary>
    public interface ISearchCompanyRepository
    {
        Task<Result<List<TPLDataModels.Company.CompanySearchDetail>>> GetCompanyDetailsByTypeAndName(int type, string companyName);
        Task<Result<List<TPLDataModels.Company.CompanySearchDetail>>> GetCompanyDetailsByName(string companyName);
        Task<Result<List<TPLDataModels.Shared.BusinessUnit>>> SearchBusinessUnits(int companyId, string name);
        /// <summary>
        /// ActiveType and RowLimitType here are the Platform enums, not the Services enums of the
        /// same names.
        /// </summary>
        Task<Result<List<TPLDataModels.Shared.CostCenter>>> SearchCostCenters(int companyId, int businessUnitId, string name, ValdaDor.Mobile.Platform.Models.Enums.ActiveType activeType, ValdaDor.Mobile.Platform.Models.Enums.RowLimitType rowLimit);
        Task<Result<List<TPLDataModels.Shared.CostCenterAllocation>>> SearchCartCostCenters(int businessUnitId, string name);
    }
}
