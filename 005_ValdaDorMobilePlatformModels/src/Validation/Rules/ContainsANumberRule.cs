using System.Linq;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    /// <summary>
    ///     ContainsANumberRule is a rule that will check if the given text contains at least one digit.
    /// </summary>
    public class ContainsANumberRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        /// <summary>
        ///     Check the given value for digits.
        /// </summary>
        /// <param name="value">Value to be checked.</param>
        /// <returns>Returns true if value is a non-blank string containing a digit, otherwise false.</returns>
        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            if (string.IsNullOrWhiteSpace(stringValue))
                return false;

            // char.IsDigit accepts any Unicode decimal digit, not just ASCII 0-9.
            return stringValue.Any(char.IsDigit);
        }
    }
}
