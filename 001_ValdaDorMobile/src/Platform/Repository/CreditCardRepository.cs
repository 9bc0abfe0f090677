/*
 * Holds an in-memory credit card list that the constructor seeds with one masked sample card. The
 * list is a public settable property, so callers may replace or change it.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Repository
{
    public class CreditCardRepository
    {
        public CreditCardRepository()
        {
            CreditCardList = new List<CreditCard>
            {
                new CreditCard
                {
                    // The seeded card number is stored already masked.
                    Alias="Business",
                    Status = "Active",
                    StatusColour= Color.FromHex("#FED74B"),
                    Type="VISA",
                    HolderName="Alex Sample",
                    Number="*** *** ******4096"
                }


            };
        }
        
        public List<CreditCard> CreditCardList { get; set; } 
    }

}
