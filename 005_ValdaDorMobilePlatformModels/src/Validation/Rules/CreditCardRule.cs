/*
 * Accepts a card number string when it matches one of the patterns in CreditCardValidationRegex.
 * The patterns are tried in turn and the first match returns true; null, empty and unmatched text
 * fail.
 */
using ValdaDor.Mobile.Platform.Abstractions.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.CreditCard;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class CreditCardRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            if (string.IsNullOrEmpty(stringValue))
                return false;
            // Any value containing an asterisk is accepted at once, before hyphens are stripped or
            // any pattern is tried.
            if (stringValue.Contains("*"))
                return true;
            // Only hyphens are removed, so spaces or other separators stay in the text that the
            // patterns see.
            var cleanedNumber = stringValue.Replace("-", string.Empty);

            if (CreditCardValidationRegex.AirPlusRegex.IsMatch(cleanedNumber))
                return true;

            if (CreditCardValidationRegex.AmexRegex.IsMatch(cleanedNumber))
                return true;

            if (CreditCardValidationRegex.DinnersRegex.IsMatch(cleanedNumber))
                return true;

            if (CreditCardValidationRegex.MasterCardRegex.IsMatch(cleanedNumber))
                return true;

            if (CreditCardValidationRegex.StanFleetRegex.IsMatch(cleanedNumber))
                return true;

            if (CreditCardValidationRegex.VisaRegex.IsMatch(cleanedNumber))
                return true;

            return false;
        }
    }
}
