using System.Linq;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    /// <summary>
    /// Passes when the text holds at least one special character: anything that is not a letter,
    /// a digit or white space, e.g. ! @ #.
    /// </summary>
    public class SpecialCharacterComplexityRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            return stringValue.Any(c => !char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c));
        }
    }
}
