/*
 * Converts settlement cards from the service model into the platform model and wraps them in
 * Result objects. The success mappers copy each field, turn null strings into empty strings, and
 * fill three display slots from the card number, holder and description. The failure mappers carry
 * only the failure type, the exception and the user message. All methods are static and share no
 * state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class PaymentMapper : BaseMapper
    {
        /// <summary>
        /// Maps one service card to a platform card. A null response still yields a Result with
        /// both flags true and no data, unlike the list mapper, so callers must check the data for
        /// null as well as the flags.
        /// </summary>
        public static Result<Platform.Models.DataModels.Payment.SettlementCard> DefaultSettlementCardToSuccess(Services.Models.Payment.SettlementCard response)
        {
            if (response == null)
            {
                return new Result<Platform.Models.DataModels.Payment.SettlementCard>(true, true, null, null, FailureType.Default, null);
            }


            // Each string field falls back to an empty string, so the card's text never holds
            // null, while Guid, expiry month and year and the flags are copied as they are. The
            // display slots reuse the same fallbacks: the card number is the first value, the
            // holder the second and the description the third, with both Has flags set to true.
            var result = new Platform.Models.DataModels.Payment.SettlementCard
            {
                Description = response.Description ?? "",
                Guid = response.Guid,
                Type = response.Type ?? "",
                Active = response.Active,
                CardEdited = response.CardEdited,
                CardHolder = response.CardHolder ?? "",
                CardNumber = response.CardNumber ?? "",
                CardProvider = response.CardProvider ?? "",
                CompanyGuid = response.CompanyGuid,
                ExpiryMonth = response.ExpiryMonth,
                ExpiryYear = response.ExpiryYear,
                UserId = response.UserId,
                CardInPocket = response.CardInPocket,
                NoCompanyCard = response.NoCompanyCard,
                AppliesToSessionGuid = response.AppliesToSessionGuid,



                DisplayValue = response.CardNumber ?? "",
                HasSecondDisplayValue = true,
                SecondDisplayValue = response.CardHolder ?? "",
                HasThirdDisplayValue = true,
                ThirdDisplayValue = response.Description ?? "",

            };

            // Success is returned with both flags true, the mapped card, no message,
            // FailureType.Default and no exception.
            return new Result<Platform.Models.DataModels.Payment.SettlementCard>(true, true, result, null, FailureType.Default, null);


        }

        /// <summary>
        /// Builds a Result with both flags false and no data; the user message defaults to an empty
        /// string rather than null, and the exception may stay null.
        /// </summary>
        public static Result<Platform.Models.DataModels.Payment.SettlementCard> DefaultSettlementCardToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<Platform.Models.DataModels.Payment.SettlementCard>(false, false, null, userMessage, failureType, exception);
        }




        /// <summary>
        /// A null list returns a failed Result carrying "Response was empty", but an empty list
        /// returns success with an empty list. Each entry gets Id 0 and the same null-to-empty and
        /// display-slot rules as the single-card mapper.
        /// </summary>
        public static Result<List<SettlementCard>> SettlementCardListToSuccess(List<Services.Models.Payment.SettlementCard> response)
        {
            if (response == null) return new Result<List<SettlementCard>>(false, false, null, "Response was empty");

            List<SettlementCard> resultList = new List<SettlementCard>();


            // Output entries keep the order of the input list, one platform card per service card.
            foreach (var data in response)
            {
                resultList.Add(new SettlementCard()
                {
                    Id = 0,
                    Description = data.Description ?? "",
                    Guid = data.Guid,
                    Type = data.Type ?? "",
                    Active = data.Active,
                    CardEdited = data.CardEdited,
                    CardHolder = data.CardHolder ?? "",
                    CardNumber = data.CardNumber ?? "",
                    CardProvider = data.CardProvider ?? "",
                    CompanyGuid = data.CompanyGuid,
                    ExpiryMonth = data.ExpiryMonth,
                    ExpiryYear = data.ExpiryYear,
                    UserId = data.UserId,
                    CardInPocket = data.CardInPocket,
                    NoCompanyCard = data.NoCompanyCard,
                    AppliesToSessionGuid = data.AppliesToSessionGuid,



                    DisplayValue = data.CardNumber ?? "",
                    HasSecondDisplayValue = true,
                    SecondDisplayValue = data.CardHolder ?? "",
                    HasThirdDisplayValue = true,
                    ThirdDisplayValue = data.Description ?? "",

                });
            }


            return new Result<List<SettlementCard>>(true, true, resultList, null, FailureType.Default, null);
        }

        /// <summary>
        /// Mirrors the single-card failure mapper for the list result: both flags false, no list,
        /// and the given failure type, exception and message.
        /// </summary>
        public static Result<List<SettlementCard>> SettlementCardListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<SettlementCard>>(false, false, null, userMessage, failureType, exception);
        }


    }




}
