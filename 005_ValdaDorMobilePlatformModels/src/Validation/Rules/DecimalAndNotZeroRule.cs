/*
 * Accepts any non-null value whose text form parses as a decimal above zero under the current
 * culture: "0.5" passes, while "0", "-3" and "abc" fail.
 */
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class DecimalAndNotZeroRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (value == null)
                return false;

            string stringValue = value.ToString();
            if (string.IsNullOrWhiteSpace(stringValue))
                return false;

            return decimal.TryParse(stringValue, out var amount) && amount > 0;
        }
    }
}
