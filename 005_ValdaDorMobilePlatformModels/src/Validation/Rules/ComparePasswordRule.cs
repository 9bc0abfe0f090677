/*
 * Passes only when the value is a non-blank string equal to Password under ordinal, case-sensitive
 * comparison. Password must be set before Check, because a blank Password makes every value fail.
 */
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class ComparePasswordRule : IValidationRule
    {
        public string Password { get; set; } = "";
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            if (string.IsNullOrWhiteSpace(stringValue))
                return false;

            if (string.IsNullOrWhiteSpace(Password))
                return false;

            if (value.Equals(Password))
                return true;

            return false;
        }
    }
}
