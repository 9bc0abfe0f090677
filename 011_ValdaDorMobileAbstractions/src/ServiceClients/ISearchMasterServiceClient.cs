/*
 * Declares master-data REST calls with nullable annotations. Each list may be null and may hold
 * null items, and the single exchange rate may be null. Only countries take no session Guid.
 * Company types and card types come back as KeyValueIntStr pairs, and meals come back as
 * MasterIdCodeValue.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Expense.Currency;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.Master;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for master data lists and exchange rates.
    /// </summary>
    public interface ISearchMasterServiceClient
    {
        Task<List<MasterCountry?>?> GetCountries();
        Task<List<KeyValueIntStr?>?> GetCompanyTypes(Guid sessionUid);
        Task<List<MasterBank?>?> GetBanks(Guid sessionUid);
        Task<List<MasterExchangeRate?>?> GetExchangeRates(Guid sessionUid, string filter);
        Task<ExchangeRate?> GetExchangeRate(Guid sessionUid, string fromCurrency, string toCurrency);
        Task<List<KeyValueIntStr?>?> GetCardTypes(Guid sessionUid);
        Task<List<MasterLoyaltyType?>?> GetLoyaltyTypes(Guid sessionUid);
        Task<List<MasterIdCodeValue?>?> GetMealTypes(Guid sessionUid);
        Task<List<MasterProvince?>?> GetProvinces(Guid sessionUid);
    }
}
