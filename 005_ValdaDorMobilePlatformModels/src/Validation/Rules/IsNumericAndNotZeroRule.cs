/*
 * Passes only for boxed decimal, double, int, short or float values strictly above zero. Zero,
 * negatives and other types such as long or numeric strings fail.
 */
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class IsNumericAndNotZeroRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            return value switch
            {
                decimal n => n > 0M,
                double n  => n > 0D,
                int n     => n > 0,
                short n   => n > 0,
                float n   => n > 0F,
                _ => false
            };
        }
    }
}
