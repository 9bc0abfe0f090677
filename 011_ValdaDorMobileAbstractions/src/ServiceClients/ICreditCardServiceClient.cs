/*
 * Declares credit card REST calls on the Services CreditCard model, each scoped by the session
 * Guid. When a card's status is set, the card is identified by a Guid and the call returns an int.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for the user's credit cards.
    /// </summary>
    public interface ICreditCardServiceClient
    {
        Task<List<ValdaDor.Mobile.Services.Models.CreditCard.CreditCard>> GetCardList(Guid sessionUid, bool activeOnly);
        Task<ValdaDor.Mobile.Services.Models.CreditCard.CreditCard> AddNewCard(Guid sessionUid, ValdaDor.Mobile.Services.Models.CreditCard.CreditCard newCard);
        Task<int> SetCardStatus(Guid sessionUid, Guid cardId, bool status);
    }
}
