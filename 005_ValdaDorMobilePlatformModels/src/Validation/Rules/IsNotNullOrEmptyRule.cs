/*
 * Passes only for strings with at least one non-whitespace character. Null, "  " and non-string
 * values such as numbers all fail.
 */
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class IsNotNullOrEmptyRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            return !string.IsNullOrWhiteSpace(stringValue);
        }
    }
}
