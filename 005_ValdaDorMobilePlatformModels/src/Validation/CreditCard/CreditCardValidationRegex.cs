using System.Text.RegularExpressions;

namespace ValdaDor.Mobile.Platform.Models.Validation.CreditCard
{
    /// <summary>
    /// Card number patterns by brand, from the issuer prefixes and lengths of each network. A
    /// single space may stand between any two digits; dashes are stripped by the callers. Callers
    /// try AirPlus first and Visa last, and the first match names the brand.
    /// </summary>
    public class CreditCardValidationRegex
    {
        /// <summary>
        /// AirPlus cards are UATP cards: 15 digits starting with 1.
        /// </summary>
        public static readonly Regex AirPlusRegex = new Regex(@"^1(?: ?\d){14}$");

        /// <summary>
        /// 15 digits starting with 34 or 37.
        /// </summary>
        public static readonly Regex AmexRegex = new Regex(@"^3 ?[47](?: ?\d){13}$");

        /// <summary>
        /// 14 digits starting with 300 to 305, 36 or 38.
        /// </summary>
        public static readonly Regex DinnersRegex = new Regex(@"^3 ?(?:0 ?[0-5]|[68] ?\d)(?: ?\d){11}$");

        /// <summary>
        /// 16 digits starting with 51 to 55 or 2221 to 2720.
        /// </summary>
        public static readonly Regex MasterCardRegex = new Regex(@"^(?:5 ?[1-5](?: ?\d){2}|2 ?2 ?2 ?[1-9]|2 ?2 ?[3-9] ?\d|2 ?[3-6](?: ?\d){2}|2 ?7 ?[01] ?\d|2 ?7 ?2 ?0)(?: ?\d){12}$");

        /// <summary>
        /// Fleet cards carry the petroleum-industry identifier 7 and are 16 digits long.
        /// </summary>
        public static readonly Regex StanFleetRegex = new Regex(@"^7(?: ?\d){15}$");

        /// <summary>
        /// 13, 16 or 19 digits starting with 4.
        /// </summary>
        public static readonly Regex VisaRegex = new Regex(@"^4(?:(?: ?\d){12}|(?: ?\d){15}|(?: ?\d){18})$");
    }
}
