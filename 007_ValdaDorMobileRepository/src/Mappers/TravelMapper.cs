/*
 * Turns service-layer responses (cabin and traveller lists, a travel session, a policy group, air
 * search options, missed-savings data and booking submissions) into platform data models wrapped
 * in Result or ResultBase objects. Each area has a pair of static methods: a ToSuccess method that
 * checks its input and builds the model, and a ToFailure method that it calls itself when the
 * input is unusable. A success result is built with two true flags, the mapped data and an empty
 * or fixed message; a failure result passes two false flags, null data, the user message, a
 * FailureType and an optional exception. No state is shared, so the methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Session;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Policy;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Shared;
using CabinResponse = ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Cabin;
using PolicyGroupResponse = ValdaDor.Mobile.Services.Models.Policy.PolicyGroup;
using Traveller = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Traveller;
using TravelerResponse = ValdaDor.Mobile.Services.Models.Shared.Traveller;
using TravelSessionResponse = ValdaDor.Mobile.Services.Models.Travel.Session.TravelSession;

namespace ValdaDor.Mobile.Repository.Mappers
{
    /// <summary>
    /// Holds only static factory methods, so callers use it without an instance; it derives from
    /// BaseMapper.
    /// </summary>
    public class TravelMapper : BaseMapper
    {
        #region Cabins Mapping

        public static Result<List<Cabin>> CabinListToSuccess(List<CabinResponse> response)
        {
            // A null list becomes a failure with a fixed English message, but an empty list is not
            // rejected and yields a success holding an empty cabin list.
            if (response == null)
                return CabinListToFailure(FailureType.Default, null, "Response was empty");

            var cabins = new List<Cabin>();

            foreach (var resp in response)
            {
                // DisplayValue and Description are both filled from the response's Description,
                // and a null description becomes an empty string in each.
                cabins.Add(new Cabin
                {
                    Id = resp.Id,
                    DisplayValue = resp.Description ?? "",
                    Description = resp.Description ?? "",
                });
            }

            // The success flags are the mirror of CabinListToFailure, which passes false, false
            // and null data.
            return new Result<List<Cabin>>(true, true, cabins, "");
        }

        /// <summary>
        /// The exception defaults to null and the message to an empty string, so callers that only
        /// know the failure type can pass just that.
        /// </summary>
        public static Result<List<Cabin>> CabinListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<Cabin>>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region Traveler Mapping

        public static Result<List<Traveller>> TravellerListToSuccess(List<TravelerResponse> response)
        {
            // As with cabins, only a null list fails; each entry of a non-null list is mapped one
            // to one.
            if (response == null)
                return TravellerListToFailure(FailureType.Default, null, "Response was empty");

            var travellers = new List<Traveller>();

            foreach (var resp in response)
            {
                // DisplayValue concatenates the names without null guards, and C# treats a null
                // operand as empty, so FirstName null and LastName "Smith" gives " Smith". The
                // second and third display flags are set to true even when the email or policy
                // group name is empty.
                travellers.Add(new Traveller
                {
                    Id = resp.Id,
                    Group = PickerGroupHelper.GetGroupingValue(resp.FirstName ?? ""),
                    DisplayValue = resp.FirstName + " " + resp.LastName,
                    SecondDisplayValue = resp.EmailAddress ?? "",
                    HasSecondDisplayValue = true,
                    ThirdDisplayValue = resp.PolicyGroupName ?? "",
                    HasThirdDisplayValue = true,
                    AgeCategory = TravelEnumConversion.TravellerAgeTypeToData(resp.AgeCategory),
                    EmailAddress = resp.EmailAddress ?? "",
                    FirstName = resp.FirstName ?? "",
                    LastName = resp.LastName ?? "",
                    PolicyGroupId = resp.PolicyGroupId,
                    PolicyGroupName = resp.PolicyGroupName ?? ""
                });
            }

            return new Result<List<Traveller>>(true, true, travellers, "");
        }

        public static Result<List<Traveller>> TravellerListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            // Same shape as the other failure factories, typed for a traveller list.
            return new Result<List<Traveller>>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region Travel Session Mapping

        public static Result<TravelSession> TravelSessionToSuccess(RequestOutcome<TravelSessionResponse> response)
        {
            // A null outcome fails with a fixed English message, while a non-success outcome below
            // gets the localized unexpected-error message instead.
            if (response == null)
                return TravelSessionToFailure(FailureType.Default, null, "Response was empty");

            // Type is checked before Data is read, so the mapping below runs only for outcomes
            // marked Success.
            if (response.Type != Services.Models.Enums.OutcomeType.Success)
                return TravelSessionToFailure(FailureType.Default, null, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));

            // Every string field is turned from null into an empty string; ids, flags, rates, the
            // timestamp and the settlement card value are copied as they are.
            var data = new TravelSession
            {
                Id = response.Data.Id,
                Pcc = response.Data.Pcc ?? "",
                Uid = response.Data.Uid,
                CompanyId = response.Data.CompanyId,
                CurrencyCode = response.Data.CurrencyCode ?? "",
                CurrencyName = response.Data.CurrencyName ?? "",
                CurrencySymbol = response.Data.CurrencySymbol ?? "",
                CurrencyCountryCode = response.Data.CurrencyCountryCode ?? "",
                IsDefaultCurrency = response.Data.IsDefaultCurrency,
                PolicyGroupId = response.Data.PolicyGroupId,
                ExchangeRate = response.Data.ExchangeRate,
                IataNumber = response.Data.IataNumber ?? "",
                TaxName = response.Data.TaxName ?? "",
                TaxRate = response.Data.TaxRate,
                TimeStamp = response.Data.TimeStamp,
                TmcId = response.Data.TmcId,
                BusinessUnitId = response.Data.BusinessUnitId,
                SessionCountryCode = response.Data.SessionCountryCode ?? "",
                SessionCurrencyCode = response.Data.SessionCurrencyCode ?? "",
                SettlementCardGuid = response.Data.SettlementCardGuid,
                TaxCountryCode = response.Data.TaxCountryCode ?? "",
                TravelBookerId = response.Data.TravelBookerId,
                TravelBookName = response.Data.TravelBookName ?? "",
                BankServCurrencyCode = response.Data.BankServCurrencyCode ?? ""
            };

            return new Result<TravelSession>(true, true, data, "");
        }

        public static Result<TravelSession> TravelSessionToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            // Typed failure for the travel session; the caller chooses the failure type and
            // message.
            return new Result<TravelSession>(false, false, null, userMessage, failureType, exception);
        }

        #endregion
        
        #region PolicyGroup Mapping

        public static Result<PolicyGroup> PolicyGroupToSuccess(RequestOutcome<PolicyGroupResponse> response)
        {
            // Follows the same two checks as the travel session: null first with a fixed message,
            // then a non-success Type with the localized message.
            if (response == null)
                return PolicyGroupToFailure(FailureType.Default, null, "Response was empty");

            if (response.Type != Services.Models.Enums.OutcomeType.Success)
                return PolicyGroupToFailure(FailureType.Default, null, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));

            // Name and Reason fall back to empty strings; Rank, the ids and the two flags are
            // copied unchanged.
            var data = new PolicyGroup
            {
                Id = response.Data.Id,
                CompanyId = response.Data.CompanyId,
                BusinessUnitId = response.Data.BusinessUnitId,
                Name = response.Data.Name ?? "",
                Rank = response.Data.Rank,
                Reason = response.Data.Reason ?? "",
                IsActive = response.Data.IsActive,
                IsDefault = response.Data.IsDefault
            };

            return new Result<PolicyGroup>(true, true, data, "");
        }

        public static Result<PolicyGroup> PolicyGroupToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<PolicyGroup>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region AvailabilityConnect Mapping

        /// <summary>
        /// Takes no input and always reports success with a fixed message naming the availability
        /// hub.
        /// </summary>
        public static ResultBase AirAvailabilityConnectSuccess()
        {
            return new ResultBase(true, true, "Connected to availability Hub");
        }

        /// <summary>
        /// Failure counterpart of the availability connection; it carries no data, only the
        /// message, type and exception.
        /// </summary>
        public static ResultBase AirAvailabilityConnectFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new ResultBase(false, false, userMessage, failureType, exception);
        }

        #endregion

        #region CartBookingConnect Mapping

        /// <summary>
        /// Always succeeds with a fixed message naming the booking hub.
        /// </summary>
        public static ResultBase CartBookingConnectSuccess()
        {
            return new ResultBase(true, true, "Connected to Booking Hub");
        }

        public static ResultBase CartBookingConnectFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new ResultBase(false, false, userMessage, failureType, exception);
        }

        #endregion

        #region Air Tickets Mapping

        /// <summary>
        /// Performs no mapping: a non-null list is handed on as the result's data, so the null
        /// check is its only validation.
        /// </summary>
        public static Result<List<ITravelSearchOption>> AirTicketsToSuccess(List<ITravelSearchOption> response)
        {
            if (response == null)
                return AirTicketsToFailure(FailureType.Default, null, "Response was empty");

            return new Result<List<ITravelSearchOption>>(true, true, response, "");
        }

        public static Result<List<ITravelSearchOption>> AirTicketsToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<ITravelSearchOption>>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region Air MissedSavings Mapping

        public static Result<MissedSavings> AirMissedSavingsToSuccess(RequestOutcome<Services.Models.Travel.Availability.MissedSavings.MissedSavings> response)
        {
            // The null-conditional read fails both a null outcome and an outcome with null Data;
            // the outcome Type is not examined here, unlike the session and policy group mappers.
            if (response?.Data == null)
                return AirMissedSavingsToFailure(FailureType.Default, null, "Response was empty");

            // Each option's Percentage is divided by 100 when positive, and zero or negative
            // values become 0; with a fractional numeric type, 25 becomes 0.25, while the
            // top-level Percentage is copied undivided. Each option's Logo is built from its
            // VendorCode, and the mapped options are materialised into a list before being wrapped
            // in an ObservableCollection.
            var data = new MissedSavings
            {
                CurrencyCode = response.Data.CurrencyCode,
                Percentage = response.Data.Percentage,
                Saving = response.Data.Saving,
                Show = response.Data.Show,
                HasSavings = response.Data.HasSavings,
                Options = new ObservableCollection<ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings.MissedSaving>(
                    response.Data.Options.Select(x => new ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings.MissedSaving
                    {
                        CurrencyCode = x.CurrencyCode,
                        Percentage = x.Percentage > 0 ? x.Percentage / 100 : 0,
                        Saving = x.Saving,
                        Description = x.Description,
                        Key = x.Key,
                        FareId = x.FareId,
                        FlightId = x.FlightId,
                        FlightNumber = x.FlightNumber,
                        TimeDifference = x.TimeDifference,
                        VendorCode = x.VendorCode,
                        Logo = TravelServiceConstants.AirTaleLogoUrl(x.VendorCode),
                    })
                        .ToList())
            };

            // The success result carries the header values together with the converted option
            // collection.
            return new Result<MissedSavings>(true, true, data, "");
        }

        public static Result<MissedSavings> AirMissedSavingsToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<MissedSavings>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

				#region Cart Mapping

				/// <summary>
				/// Takes the non-generic outcome and checks it only for null; its outcome type is
				/// not inspected, so any non-null outcome maps to success with an empty message.
				/// </summary>
				public static ResultBase SubmitBookingToSuccess(RequestOutcome response)
				{
					if (response == null)
						return SubmitBookingToFailure(FailureType.Default, null, "Response was empty");

					return new ResultBase(true, true, "");
				}

				/// <summary>
				/// Failure factory for booking submission, shaped like the connection failures
				/// since no data is returned.
				/// </summary>
				public static ResultBase SubmitBookingToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new ResultBase(false, false, userMessage, failureType, exception);
        }

				#endregion
    }
}
