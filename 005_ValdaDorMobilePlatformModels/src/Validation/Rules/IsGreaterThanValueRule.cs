using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    /// <summary>
    ///     IsGreaterThanValueRule is a rule that will check that the given value does not exceed the MaximumValue.
    /// </summary>
    public class IsGreaterThanValueRule : IValidationRule
    {
        public decimal MaximumValue { get; set; } = decimal.MaxValue;

        public string ValidationMessage { get; set; } = "";

        /// <summary>
        ///     Check the value given against the MaximumValue.
        /// </summary>
        /// <param name="value">Value to be compared.</param>
        /// <returns>Returns true if value is a decimal not greater than the MaximumValue, or if no positive MaximumValue is set; otherwise false.</returns>
        public bool Check(object value)
        {
            if (value is decimal myValue)
            {
                // A zero or negative maximum switches the limit off, so any decimal passes.
                if (MaximumValue <= 0) return true;
                return myValue <= MaximumValue;
            }

            // Only boxed decimals are checked; int or double values always fail.
            return false;
        }
    }
}
