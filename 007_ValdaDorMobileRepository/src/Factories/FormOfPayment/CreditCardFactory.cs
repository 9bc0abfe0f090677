/*
 * Converts a service-layer credit card into the platform card model and labels it with a status
 * and display colour. InitFromCard copies the fields, turning null strings into empty ones, then
 * passes the same instance to setCardStatus, which sets its expiry flag, status text and colour
 * before it is returned.
 */
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ServiceCreditCard = ValdaDor.Mobile.Services.Models.CreditCard.CreditCard;

namespace ValdaDor.Mobile.Repository.Factories.FormOfPayment
{
    public static class CreditCardFactory
    {
        /// <summary>
        /// A null serviceCard throws NullReferenceException at the first property read; numeric and
        /// boolean fields are copied as they are.
        /// </summary>
        public static CreditCard InitFromCard(ServiceCreditCard serviceCard)
        {
            CreditCard card = new CreditCard()
            {
                Id = serviceCard.Id,
                Type = serviceCard.Type ?? "",
                Alias = serviceCard.Alias ?? "",
                CompanyId = serviceCard.CompanyId,
                ExpiryMonth = serviceCard.ExpiryMonth,
                ExpiryYear = serviceCard.ExpiryYear,
                GroupId = serviceCard.GroupId,
                HolderName = serviceCard.HolderName ?? "",
                Number = serviceCard.Number ?? "",
                PostingAccount = serviceCard.PostingAccount ?? "",
                IsActive = serviceCard.IsActive,
                IsDefault = serviceCard.IsDefault,
                PaymentCardTypeId = serviceCard.PaymentCardTypeId
            };

            setCardStatus(card);

            return card;
        }

        private static void setCardStatus(this CreditCard card)
        {
            // Status is based on the device's local clock at the time of conversion, so it is not
            // updated if the card model is kept past the end of a month.
            DateTime date = DateTime.Now;

            // Year is compared first and month second. For example, a card with ExpiryMonth 5 in
            // the current year stays valid all through May and counts as expired from June, when 6
            // > 5.
            if (date.Year > card.ExpiryYear)
            {
                card.IsExpired = true;
                card.StatusColour = ResourceDictionaryHelper.GetResourceValue<Xamarin.Forms.Color>("ValdaDor.Color.Crimson");
                card.Status = "Expired";
            }
            else if (date.Year == card.ExpiryYear && date.Month > card.ExpiryMonth)
            {
                card.IsExpired = true;
                card.StatusColour = ResourceDictionaryHelper.GetResourceValue<Xamarin.Forms.Color>("ValdaDor.Color.Crimson");
                card.Status = "Expired";
            }
            else
            {
                card.IsExpired = false;

                // IsActive matters only for cards that have not expired, so an inactive, expired
                // card shows "Expired" rather than "Deactivated".
                if (card.IsActive)
                {
                    card.StatusColour = ResourceDictionaryHelper.GetResourceValue<Xamarin.Forms.Color>("ValdaDor.Color.GreenPrimary");
                    card.Status = "Valid";
                }
                else
                {
                    card.StatusColour = ResourceDictionaryHelper.GetResourceValue<Xamarin.Forms.Color>("ValdaDor.Color.OrangePrimary");
                    card.Status = "Deactivated";
                }
            }
        }
    }
}
