/*
 * Passes when the value's text form parses as a Guid other than Guid.Empty. Any format that
 * Guid.TryParse accepts is allowed, and null fails.
 */
using System;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class IsValidGuidRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (value == null)
            {
                return false;
            }

            // A non-string value is parsed from its text form.
            if (!Guid.TryParse(value.ToString(), out Guid guidValue))
            {
                return false;
            }

            // Guid.Empty parses successfully but is still rejected here.
            return guidValue != Guid.Empty;
        }
    }
}
