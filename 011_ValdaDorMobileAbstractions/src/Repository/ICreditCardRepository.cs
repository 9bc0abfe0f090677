/*
 * Contract for the user's credit cards: list them, add one from a UserCreditCardContext, and set a
 * card's status by Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// The user's credit cards: list, add and change status.
    /// </summary>
    public interface ICreditCardRepository
    {
        /// <summary>
        /// activeOnly has no default, so every caller chooses whether inactive cards are included.
        /// </summary>
        Task<Result<List<ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard>>> GetCreditCardList(bool activeOnly);
        Task<Result<ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard>> AddNewCard(ValdaDor.Mobile.Platform.Models.ContextModels.CreditCard.UserCreditCardContext newCard);
        Task<ResultPrimitive<int>> SetCardStatus(Guid cardId, bool status);
    }
}
