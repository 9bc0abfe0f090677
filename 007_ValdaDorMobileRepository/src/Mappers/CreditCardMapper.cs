/*
 * Converts credit card models returned by the service layer into platform card models and wraps
 * them in Result objects. Each card goes through CreditCardFactory.InitFromCard. Success builders
 * map a single card or a list, and matching failure builders carry a FailureType and exception
 * with no card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Factories.FormOfPayment;
using ValdaDor.Mobile.Repository.Mappers.Base;
using CreditCard = ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard;
using ServiceCreditCard = ValdaDor.Mobile.Services.Models.CreditCard.CreditCard;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class CreditCardMapper : BaseMapper
    {
        #region GetCardList
        public static Result<List<CreditCard>> CreditCardListResponseModelToSuccess(List<ServiceCreditCard> response)
        {
            // A null response is not mapped; it yields a result with both flags false, no
            // FailureType and no exception. An empty list still counts as success.
            if (response == null)
                return new Result<List<CreditCard>>(false, false, null, "Response was empty");

            var returnCreditCards = new List<CreditCard>();

            foreach (var card in response)
                returnCreditCards.Add(CreditCardFactory.InitFromCard(card));

            // Puts the latest expiry first: a later year wins regardless of month, and within one
            // year month 12 comes before month 5.
            var returnItem = returnCreditCards.OrderByDescending(x => x.ExpiryYear).ThenByDescending(x => x.ExpiryMonth).ToList();

            return new Result<List<CreditCard>>(true, true, returnItem, "Successfully mapped cards");
        }

        /// <summary>
        /// No service data reaches this builder; only the caller's failure details are returned.
        /// </summary>
        public static Result<List<CreditCard>> CreditCardListResponseModelToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<CreditCard>>(false, false, null, userMessage, failureType, exception);
        }
        #endregion

        #region AddCard
        public static Result<CreditCard> AddCreditCardResponseModelToSuccess(ServiceCreditCard response)
        {
            if (response == null)
                return new Result<CreditCard>(false, false, null, "Response was empty");

            var card = CreditCardFactory.InitFromCard(response);
            return new Result<CreditCard>(true, true, card, "Successfully mapped card");
        }

        public static Result<CreditCard> AddCreditCardResponseModelToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<CreditCard>(false, false, null, userMessage, failureType, exception);
        }
        #endregion
    }
}
