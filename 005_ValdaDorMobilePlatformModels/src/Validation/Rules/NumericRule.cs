using System.Linq;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    /// <summary>
    /// Passes when the value is a non-empty string of digits only, such as a telephone number
    /// typed without spaces or a leading plus.
    /// </summary>
    public class NumericRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            if (string.IsNullOrEmpty(stringValue))
                return false;

            return stringValue.All(char.IsDigit);
        }
    }
}
