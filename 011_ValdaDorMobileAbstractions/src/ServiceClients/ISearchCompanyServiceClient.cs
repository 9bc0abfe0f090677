/*
 * Declares company-side search REST calls, each taking the session Guid first. Business unit and
 * cost centre searches return KeyValueIntStr pairs, while cart cost centres return
 * CostCenterAllocation items. The company name and the business unit operation type are read by
 * company id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Company;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for company, business unit and cost centre searches.
    /// </summary>
    public interface ISearchCompanyServiceClient
    {
        Task<List<CompanyNameSearch>> GetCompanyDetailsByTypeAndName(Guid sessionUid, Int32 type, String companyName);
        Task<List<CompanyNameSearch>> GetCompanyDetailsByName(Guid sessionUid, String companyName);
        Task<String> GetCompanyNameById(Guid sessionUid, Int32 companyId);
        Task<List<KeyValueIntStr>> SearchBusinessUnits(Guid sessionUid, Int32 companyId, String name);
        Task<CompanyOperationType> GetBusinessUnitOperationType(Guid sessionUid, Int32 companyId);
        /// <summary>
        /// ActiveType and RowLimitType here are the Services enums.
        /// </summary>
        Task<List<KeyValueIntStr>> SearchCostCenters(Guid sessionUid, Int32 companyId, Int32 businessUnitId, String name, ActiveType activeType, RowLimitType rowLimit);
        Task<List<CostCenterAllocation>> SearchCartCostCenters(Guid sessionUid, Int32 businessUnitId, String name);
    }
}
