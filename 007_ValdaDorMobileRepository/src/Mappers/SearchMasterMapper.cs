/*
 * Converts service-layer master data (countries, company types, banks, exchange rates, card types,
 * loyalty vendors, meals, provinces and locations) and a single exchange rate into platform models
 * ready for display, each wrapped in a Result. Every data kind has a pair of static methods: a
 * ToSuccess method that validates and maps the service response, and a ToFailure method that
 * builds a failed Result from a FailureType, an optional exception and a user message. The methods
 * share no state, and each success call builds a fresh list. Null strings are mostly replaced by
 * empty strings, DisplayValue text is composed for the UI, and several kinds get a Group value
 * from PickerGroupHelper. Null input, and for every kind except locations an empty list, returns
 * an unsuccessful Result with the message "Response was empty" instead of throwing.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Models;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Currency;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.User;
using ValdaDor.Mobile.Platform.Models.Helpers;

namespace ValdaDor.Mobile.Repository.Mappers
{
    /// <summary>
    /// All members are static, so callers use the class directly and never need an instance; the
    /// shown code uses nothing from BaseMapper.
    /// </summary>
    public class SearchMasterMapper : BaseMapper
    {
        /// <summary>
        /// Maps countries one to one, then reorders the list so that a country whose code is "ZA"
        /// comes first when present.
        /// </summary>
        public static Result<List<MasterCountry>> GetMasterCountryToSuccess(List<Services.Models.Master.MasterCountry> response)
        {
            // A null or empty response gives a Result whose two flags are both false and whose
            // data is null, so callers must check the flags before reading the list.
            if (response == null || response.Count < 1)
            {
                return new Result<List<MasterCountry>>(false, false, null, "Response was empty");
            }
            List<MasterCountry> lstMasterCountries = new List<MasterCountry>();

            foreach (var masterCountry in response)
            {
                // DisplayValue is Name followed by the code in parentheses, for example Name
                // "Kenya" and Code "KE" give "Kenya (KE)". Concatenation treats a null Name or
                // Code as empty, so a null Name gives " (KE)". The dialing code is exposed as the
                // second display line, and Group is derived from the name.
                lstMasterCountries.Add(
                    new MasterCountry
                    {
                        Id = masterCountry.Id,
                        Name = masterCountry.Name ?? "",
                        Code = masterCountry.Code ?? "",
                        DialingCode = masterCountry.DialingCode ?? "",
                        DisplayValue = string.Concat(masterCountry.Name,
                                        " (" + masterCountry.Code + ")"),
                        HasSecondDisplayValue = true,
                        SecondDisplayValue = masterCountry.DialingCode ?? "",
                        HasThirdDisplayValue = false,
                        Group = PickerGroupHelper.GetGroupingValue(masterCountry.Name ?? "")
                    });
            }

            // Code is never null here because of the ?? "" above, so ToUpper cannot throw, and the
            // match ignores case. FindIndex returns -1 when no entry matches.
            int index = lstMasterCountries.Count > 0 ? lstMasterCountries.FindIndex(x => x.Code.ToUpper().Equals("ZA")) : -1;
            // Without a match the countries keep the order in which the service sent them.
            if (index != -1)
            {
                lstMasterCountries.MoveItemAtIndexToFront(index);
            }

            // Both flags true with the mapped list marks success; the other success methods use
            // the same pattern.
            return new Result<List<MasterCountry>>(true, true, lstMasterCountries, "MasterCountry items mapped successfully");
        }

        /// <summary>
        /// Shared failure shape: the data is null, both flags are false, and the failure type,
        /// exception (null by default) and user message (empty by default) are carried through to
        /// the caller.
        /// </summary>
        public static Result<List<MasterCountry>> GetMasterCountryToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterCountry>>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Company types come as generic integer/string pairs, and the Value is reused as the
        /// DisplayValue.
        /// </summary>
        public static Result<List<MasterCompanyType>> GetMasterCompanyTypeToSuccess(List<KeyValueIntStr> response)
        {
            if (response == null || response.Count < 1)
            {
                return new Result<List<MasterCompanyType>>(false, false, null, "Response was empty");
            }

            List<MasterCompanyType> masterCompanyTypes = new List<MasterCompanyType>();

            foreach (var masterCompany in response)
            {
                masterCompanyTypes.Add(
                    new MasterCompanyType
                    {
                        Id = masterCompany.Id,
                        Value = masterCompany.Value ?? "",
                        DisplayValue = masterCompany.Value ?? ""
                    });
            }
            return new Result<List<MasterCompanyType>>(true, true, masterCompanyTypes, "MasterCompanyType items mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for company types; it builds the same shape as the other ToFailure
        /// methods.
        /// </summary>
        public static Result<List<MasterCompanyType>> GetMasterCompanyTypeToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterCompanyType>>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Maps banks one to one, and the DisplayValue combines the bank name with its branch code
        /// in parentheses.
        /// </summary>
        public static Result<List<MasterBank>> GetMasterBankTypeToSuccess(List<Services.Models.Master.MasterBank> response)
        {
            if (response == null || response.Count < 1)
            {
                return new Result<List<MasterBank>>(false, false, null, "Response was empty");
            }

            List<MasterBank> masterBankTypes = new List<MasterBank>();

            foreach (var masterBank in response)
            {
                // Name and BranchCode are stored with null replaced by an empty string, while the
                // DisplayValue concatenation simply treats nulls as empty. For example, "First
                // Bank" and "250655" give "First Bank (250655)".
                masterBankTypes.Add(
                    new MasterBank
                    {
                        Id = masterBank.Id,
                        BranchCode = masterBank.BranchCode ?? "",
                        Name = masterBank.Name ?? "",
                        DisplayValue = masterBank.Name + " (" + masterBank.BranchCode + ")"
                    });
            }
            return new Result<List<MasterBank>>(true, true, masterBankTypes, "MasterBank items mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for banks.
        /// </summary>
        public static Result<List<MasterBank>> GetMasterBankTypeToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterBank>>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Maps exchange rates, but assigns Ids by position instead of copying an Id from the
        /// service data.
        /// </summary>
        public static Result<List<MasterExchangeRate>> GetMasterExchangeRateToSuccess(List<Services.Models.Master.MasterExchangeRate> response)
        {
            if (response == null || response.Count < 1)
            {
                return new Result<List<MasterExchangeRate>>(false, false, null, "Response was empty");
            }

            // The running counter starts at 1, so three rates receive Ids 1, 2 and 3 in response
            // order. These Ids only stay stable while the service keeps the same order.
            int count = 1;

            List<MasterExchangeRate> masterExchangeRateTypes = new List<MasterExchangeRate>();

            foreach (var masterExchangeRate in response)
            {
                // DisplayValue has the form "Description (CurrencyCode)", and the entry is grouped
                // by its description. Rate is copied unchanged.
                masterExchangeRateTypes.Add(
                    new MasterExchangeRate
                    {
                        Id = count,
                        Description = masterExchangeRate.Description ?? "",
                        Rate = masterExchangeRate.Rate,
                        CurrencyCode = masterExchangeRate.CurrencyCode ?? "",
                        DisplayValue = masterExchangeRate.Description + " (" + masterExchangeRate.CurrencyCode + ")",
                        Group = PickerGroupHelper.GetGroupingValue(masterExchangeRate.Description ?? "")
                    });
                // The increment after Add keeps each Id equal to the item's one-based position in
                // the list.
                count++;
            }
            return new Result<List<MasterExchangeRate>>(true, true, masterExchangeRateTypes, "MasterBank items mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for the exchange-rate list.
        /// </summary>
        public static Result<List<MasterExchangeRate>> GetMasterExchangeRateToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterExchangeRate>>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Maps a single exchange rate object; only a null response is rejected, since there is no
        /// list to be empty.
        /// </summary>
        public static Result<ExchangeRate> GetExchangeRateToSuccess(Services.Models.Expense.Currency.ExchangeRate response)
        {
            if (response == null)
            {
                return new Result<ExchangeRate>(false, false, null, "Response was empty");
            }

            // Only ExchangeRateValue is copied from the response.
            var ControlPersonalExpense = new ExchangeRate
            {
                ExchangeRateValue = response.ExchangeRateValue
            };

            return new Result<ExchangeRate>(true, true, ControlPersonalExpense, "Exchange rate mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for the single exchange rate.
        /// </summary>
        public static Result<ExchangeRate> GetExchangeRateToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<ExchangeRate>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Card types use the same integer/string pair mapping as company types, with Value reused
        /// as the DisplayValue.
        /// </summary>
        public static Result<List<MasterCardType>> GetMasterCardTypeToSuccess(List<KeyValueIntStr> response)
        {
            if (response == null || response.Count < 1)
            {
                return new Result<List<MasterCardType>>(false, false, null, "Response was empty");
            }

            List<MasterCardType> masterCardTypes = new List<MasterCardType>();

            foreach (var masterCardType in response)
            {
                masterCardTypes.Add(
                    new MasterCardType
                    {
                        Id = masterCardType.Id,
                        Value = masterCardType.Value ?? "",
                        DisplayValue = masterCardType.Value ?? ""
                    });
            }
            return new Result<List<MasterCardType>>(true, true, masterCardTypes, "MasterCardType items mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for card types.
        /// </summary>
        public static Result<List<MasterCardType>> GetMasterCardTypeToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterCardType>>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Maps loyalty programmes, copying vendor and sector details. Vendor name serves both as
        /// the DisplayValue and as the source of the Group.
        /// </summary>
        public static Result<List<MasterLoyaltyType>> GetMasterLoyaltyTypeToSuccess(List<Services.Models.Master.MasterLoyaltyType> response)
        {
            if (response == null || response.Count < 1)
            {
                return new Result<List<MasterLoyaltyType>>(false, false, null, "Response was empty");
            }

            List<MasterLoyaltyType> masterLoyaltyTypes = new List<MasterLoyaltyType>();

            foreach (var masterLoyaltyType in response)
            {
                masterLoyaltyTypes.Add(
                    new MasterLoyaltyType
                    {
                        Id = masterLoyaltyType.Id,
                        DisplayValue = masterLoyaltyType.VendorName ?? "",
                        Type = masterLoyaltyType.Type ?? "",
                        VendorId = masterLoyaltyType.VendorId,
                        VendorCode = masterLoyaltyType.VendorCode ?? "",
                        VendorName = masterLoyaltyType.VendorName ?? "",
                        SectorTypeId = masterLoyaltyType.SectorTypeId,
                        SectorTypeName = masterLoyaltyType.SectorTypeName ?? "",
                        Group = PickerGroupHelper.GetGroupingValue(masterLoyaltyType.VendorName ?? "")
                    });
            }
            return new Result<List<MasterLoyaltyType>>(true, true, masterLoyaltyTypes, "MasterLoyaltyType items mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for loyalty types.
        /// </summary>
        public static Result<List<MasterLoyaltyType>> GetMasterLoyaltyTypeToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterLoyaltyType>>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Builds the meal list with a fixed first entry added before the service meals, so the
        /// result always has one more item than the response.
        /// </summary>
        public static Result<List<MasterMeal>> GetMasterMealToSuccess(List<Services.Models.Master.MasterIdCodeValue> response)
        {
            if (response == null || response.Count < 1)
            {
                return new Result<List<MasterMeal>>(false, false, null, "Response was empty");
            }

            // The leading entry has Id 0, an empty Code and Group "S". For example, a response of
            // 3 meals produces 4 entries, with this one at index 0.
            List<MasterMeal> masterMealTypes = new List<MasterMeal>
            {
                new MasterMeal
                {
                    // The same literal text is used for both DisplayValue and Value, so it appears
                    // and compares like a normal meal option.
                    DisplayValue = "Standard Meal",
                    Id = 0,
                    Value = "Standard Meal",
                    Code = "",
                    Group = "S"
                }
            };

            // Service meals follow in response order. Each one is grouped by its Value, and Value
            // also serves as its DisplayValue.
            foreach (var masterMealType in response)
            {
                masterMealTypes.Add(
                    new MasterMeal
                    {
                        Value = masterMealType.Value ?? "",
                        Code = masterMealType.Code ?? "",
                        Id = masterMealType.Id,
                        DisplayValue = masterMealType.Value ?? "",
                        Group = PickerGroupHelper.GetGroupingValue(masterMealType.Value ?? "")
                    });
            }
            return new Result<List<MasterMeal>>(true, true, masterMealTypes, "MasterMeal items mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for meals.
        /// </summary>
        public static Result<List<MasterMeal>> GetMasterMealToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterMeal>>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Maps provinces one to one. The province name becomes the DisplayValue, and IsActive is
        /// copied unchanged without filtering out inactive entries.
        /// </summary>
        public static Result<List<MasterProvince>> GetMasterProvinceToSuccess(List<Services.Models.Master.MasterProvince> response)
        {
            if (response == null || response.Count < 1)
            {
                return new Result<List<MasterProvince>>(false, false, null, "Response was empty");
            }

            List<MasterProvince> masterMealTypes = new List<MasterProvince>();

            foreach (var masterMealType in response)
            {
                masterMealTypes.Add(
                    new MasterProvince
                    {
                        Id = masterMealType.Id,
                        DisplayValue = masterMealType.Province ?? "",
                        IsActive = masterMealType.IsActive,
                        Province = masterMealType.Province ?? ""
                    });
            }
            return new Result<List<MasterProvince>>(true, true, masterMealTypes, "MasterProvince items mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for provinces.
        /// </summary>
        public static Result<List<MasterProvince>> GetMasterProvinceToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterProvince>>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// Maps location search results into display models that have a two-line display and an
        /// icon chosen by location type.
        /// </summary>
        public static Result<List<MasterLocation>> MasterLocationToSuccess(List<Services.Models.Master.MasterLocation> response)
        {
            // Unlike the other list mappers, only null is rejected here, so an empty response
            // succeeds with an empty list.
            if (response == null)
            {
                return new Result<List<MasterLocation>>(false, false, null, "Response was empty");
            }
            List<MasterLocation> lstMasterLocations = new List<MasterLocation>();

            foreach (var masterLocation in response)
            {
                // Group is the text form of the converted locality enum. City entries show just
                // the name, while other types append the code, as in "Name (Code)". The second
                // line is "City, Country", which becomes ", " when both parts are null.
                lstMasterLocations.Add(
                    new MasterLocation
                    {
                        Id = masterLocation.Id,
                        Group = Platform.Models.Helpers.Enums.TravelEnumConversion.LocalityToData(masterLocation.Locality).ToString(),
                        DisplayValue = masterLocation.Type == LocationType.City ?
                                        masterLocation.Name :
                                        masterLocation.Name + " (" + masterLocation.Code + ")",
                        SecondDisplayValue = masterLocation.City + ", " + masterLocation.Country,
                        HasSecondDisplayValue = true,
                        HasThirdDisplayValue = false,
                        City = masterLocation.City ?? "",
                        Code = masterLocation.Code ?? "",
                        Country = masterLocation.Country ?? "",
                        Latitude = masterLocation.Latitude,
                        Longitude = masterLocation.Longitude,
                        Type = Platform.Models.Helpers.Enums.TravelEnumConversion.LocationTypeToData(masterLocation.Type),
                        Locality = Platform.Models.Helpers.Enums.TravelEnumConversion.LocalityToData(masterLocation.Locality),
                        Name = masterLocation.Name ?? "",
                        CountryCode = masterLocation.CountryCode ?? "",
                        Icon = mapLocationTypeToIcon(masterLocation.Type)
                    });
            }
            // This success Result carries a null message, where the other mappers carry a text.
            return new Result<List<MasterLocation>>(true, true, lstMasterLocations, null);
        }

        /// <summary>
        /// Chooses an icon glyph string for each location type.
        /// </summary>
        private static string mapLocationTypeToIcon(LocationType locationType)
        {
            // Each of the five listed types has its own glyph, and any other value, including
            // types added later, falls back to the default arm instead of throwing.
            return locationType switch
            {
                LocationType.Airport => "\uE22C",
                LocationType.City => "\uF64F",
                LocationType.Location => "\uF041",
                LocationType.PointOfInterest => "\uF5A0",
                LocationType.PrimaryCity => "\uE587",
                _ => "\uF5B0"
            };
        }

        /// <summary>
        /// Failure counterpart for locations; it builds the same shape as the other ToFailure
        /// methods.
        /// </summary>
        public static Result<List<MasterLocation>> MasterLocationToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<MasterLocation>>(false, false, null, userMessage, failureType, exception);
        }
    }
}
