/*
 * Declares master-data lookups over Platform models, and every method takes a getCached flag that
 * defaults to false. Most take no other input, but exchange rates take a filter and a single rate
 * takes a currency pair.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Currency;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Master data lookups: countries, company types, banks, exchange rates, card types,
    /// loyalty programmes, meals and provinces.
    /// </summary>
    public interface ISearchMasterRepository
    {
        Task<Result<List<MasterCountry>>> GetCountries(bool getCached = false);
        Task<Result<List<MasterCompanyType>>> GetCompanyTypes(bool getCached = false);
        Task<Result<List<MasterBank>>> GetBanks(bool getCached = false);
        Task<Result<List<MasterExchangeRate>>> GetExchangeRates(string filter, bool getCached = false);
        /// <summary>
        /// toCurrency defaults to "ZAR", so a call such as GetExchangeRate("USD") asks for the USD
        /// to ZAR rate. It returns the Expense.Currency ExchangeRate, not a MasterExchangeRate.
        /// </summary>
        Task<Result<ExchangeRate>> GetExchangeRate(string fromCurrency, string toCurrency = "ZAR", bool getCached = false);
        Task<Result<List<MasterCardType>>> GetCardTypes(bool getCached = false);
        Task<Result<List<MasterLoyaltyType>>> GetLoyaltyProgrammes(bool getCached = false);
        Task<Result<List<MasterMeal>>> GetMeals(bool getCached = false);
        Task<Result<List<MasterProvince>>> GetProvinces(bool getCached = false);
    }
}
