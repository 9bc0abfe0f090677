/*
 * Turns service lookup lists (company name search results, business units, cost centres and cart
 * cost centre allocations) into platform picker models wrapped in Result objects. Each success
 * mapper returns a failed Result with "Response was empty" for a null list. Otherwise it maps
 * every entry in order, turns null text into empty strings and asks PickerGroupHelper for a group
 * value from the entry's name. Each failure mapper wraps a failure type, an optional exception and
 * a user message with no data. The methods are static and independent, so call order does not
 * matter.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Models.DataModels.Company;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;
using PlatformHelpers = ValdaDor.Mobile.Platform.Models.Helpers;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class SearchCompanyMapper : BaseMapper
    {

        /// <summary>
        /// The company Id comes from CompanyId, and Name fills both Name and DisplayValue. When the
        /// name is null, its empty fallback is also what the grouping helper receives.
        /// </summary>
        public static Result<List<CompanySearchDetail>> CompanyNameSearchListToSuccess(List<Services.Models.Company.CompanyNameSearch> response)
        {
            if (response == null) return new Result<List<CompanySearchDetail>>(false, false, null, "Response was empty");

            var result = new List<CompanySearchDetail>();


            foreach (var data in response)
            {
                result.Add(new CompanySearchDetail()
                {
                    Id = data.CompanyId,
                    Name = data.Name ?? "",
                    DisplayValue = data.Name ?? "",
                    TypeId = data.TypeId,
                    IsActive = data.IsActive,
                    TypeName = data.TypeName ?? "",
                    Group = PlatformHelpers.PickerGroupHelper.GetGroupingValue(data.Name ?? "")
                });
            }

            return new Result<List<CompanySearchDetail>>(true, true, result, null, FailureType.Default, null);

        }


        /// <summary>
        /// Both flags false and no list; userMessage defaults to an empty string.
        /// </summary>
        public static Result<List<CompanySearchDetail>> CompanyNameSearchListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<CompanySearchDetail>>(false, false, null, userMessage, failureType, exception);
        }





        /// <summary>
        /// Business units arrive as generic pairs of Id and Value, and Value serves as name,
        /// display text and grouping input.
        /// </summary>
        public static Result<List<BusinessUnit>> BusinessUnitListToSuccess(List<Services.Models.Generic.KeyValueIntStr> response)
        {
            if (response == null) return new Result<List<BusinessUnit>>(false, false, null, "Response was empty");

            var result = new List<BusinessUnit>();


            foreach (var data in response)
            {
                result.Add(new BusinessUnit()
                {
                    Id = data.Id,
                    DisplayValue = data.Value ?? "",
                    Name = data.Value ?? "",
                    Group = PlatformHelpers.PickerGroupHelper.GetGroupingValue(data.Value ?? "")
                });
            }

            return new Result<List<BusinessUnit>>(true, true, result, null, FailureType.Default, null);

        }


        /// <summary>
        /// Failure counterpart for business units, with the same flag and default-message rules as
        /// the other failure mappers.
        /// </summary>
        public static Result<List<BusinessUnit>> BusinessUnitListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<BusinessUnit>>(false, false, null, userMessage, failureType, exception);
        }





        public static Result<List<CostCenter>> CostCenterListToSuccess(List<Services.Models.Generic.KeyValueIntStr> response)
        {
            if (response == null) return new Result<List<CostCenter>>(false, false, null, "Response was empty");

            var result = new List<CostCenter>();


            foreach (var data in response)
            {
                // One Value string feeds three fields. DisplayValue keeps it whole, Name is what
                // SubstringBetween returns for an empty start marker and "(" as end marker, then
                // trimmed, and Code is what it returns between "(" and ")". When Value is null,
                // the ?. skips both the cut and Trim and ?? gives an empty string.
                result.Add(new CostCenter()
                {
                    Id = data.Id,
                    DisplayValue = data.Value ?? "",
                    Name = data.Value?.SubstringBetween("", "(").Trim() ?? "",
                    Code = data.Value?.SubstringBetween("(", ")") ?? "",
                    Group = PlatformHelpers.PickerGroupHelper.GetGroupingValue(data.Value ?? "")
                });
            }

            return new Result<List<CostCenter>>(true, true, result, null, FailureType.Default, null);

        }


        /// <summary>
        /// Failure counterpart for cost centres: no list, both flags false.
        /// </summary>
        public static Result<List<CostCenter>> CostCenterListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<CostCenter>>(false, false, null, userMessage, failureType, exception);
        }





        /// <summary>
        /// Allocations split a cart item across cost centres by Amount and Percentage. CartId and
        /// ItemNumber are copied unchanged alongside them.
        /// </summary>
        public static Result<List<CostCenterAllocation>> CartCostCenterListToSuccess(List<Services.Models.Shared.CostCenterAllocation> response)
        {
            if (response == null) return new Result<List<CostCenterAllocation>>(false, false, null, "Response was empty");

            var result = new List<CostCenterAllocation>();


            foreach (var data in response)
            {
                // DisplayValue joins name and code without the ?? fallbacks used for the other
                // fields, and C# concatenation treats null as empty text. So Name "Sales" and Code
                // "S01" give "Sales (S01)", and a null Name gives " (S01)".
                result.Add(new CostCenterAllocation()
                {
                    Id = data.Id,
                    DisplayValue = data.Name + " (" + data.Code + ")",
                    Amount = data.Amount,
                    Code = data.Code ?? "",
                    Name = data.Name ?? "",
                    Note = data.Note ?? "",
                    Percentage = data.Percentage,
                    CartId = data.CartId,
                    ItemNumber = data.ItemNumber,
                    Group = PlatformHelpers.PickerGroupHelper.GetGroupingValue(data.Name ?? "")
                });
            }

            return new Result<List<CostCenterAllocation>>(true, true, result, null, FailureType.Default, null);

        }


        /// <summary>
        /// Failure counterpart for cart allocations, returning no list with both flags false.
        /// </summary>
        public static Result<List<CostCenterAllocation>> CartCostCenterListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<CostCenterAllocation>>(false, false, null, userMessage, failureType, exception);
        }
    }
}
