/*
 * Card type as a code and display name, with a static read-only dictionary mapping each code to a
 * shared CardType. The UNKNOWN key is the only entry whose Type differs from its key.
 */
using System.Collections.Generic;

namespace ValdaDor.Mobile.Platform.Models.DataModels.CreditCard
{
    public class CardType
    {
        #region constructors
        /// <summary>
        /// Stores both values unchecked; because the setters are public, changing a table entry
        /// changes it for every reader of TypeList.
        /// </summary>
        public CardType(string type, string name)
        {
            Type = type;

            Name = name;
        }
        #endregion

        #region properties

        /// <summary>
        /// gets/sets the type of the card.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// gets/ sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A dictionary of types.
        /// </summary>
        public static readonly Dictionary<string, CardType> TypeList = new Dictionary<string, CardType>()
        {
            { "UNKNOWN", new CardType("", "Unsupported Card") },
            { "AP", new CardType("AP", "AirPlus International") },
            { "AX", new CardType("AX", "American Express") },
            { "DC", new CardType("DC", "Diners Club") },
            { "CA", new CardType("CA", "MasterCard") },
            { "SF", new CardType("SF", "StanFleet") },
            { "VI", new CardType("VI", "Visa") },
        };

        #endregion
    }
}
