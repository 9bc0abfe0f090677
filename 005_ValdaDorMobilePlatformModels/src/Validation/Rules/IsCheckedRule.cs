/*
 * Passes only when the value is a boxed bool holding true; null and any other type, such as the
 * string "true", fail.
 */
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class IsCheckedRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is bool isChecked))
                return false;

            return isChecked;
        }
    }
}
