using System.Linq;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    /// <summary>
    /// Passes when the text holds at least one upper case letter.
    /// </summary>
    public class UppercasePasswordRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            return stringValue.Any(char.IsUpper);
        }
    }
}
