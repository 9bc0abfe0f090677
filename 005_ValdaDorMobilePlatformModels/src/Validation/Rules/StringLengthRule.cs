using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    /// <summary>
    /// Checks the length of a text value against a minimum and a maximum, each applied only when
    /// its Has flag is set. A null string counts as empty. ValueName names the field the rule
    /// guards, such as "First Name".
    /// </summary>
    public class StringLengthRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";
        public string ValueName { get; set; } = "";
        public bool HasMinimum { get; set; }
        public bool HasMaximum { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }

        public bool Check(object value)
        {
            if (value != null && !(value is string))
                return false;

            var length = ((string)value ?? "").Length;

            if (HasMinimum && length < MinimumLength)
                return false;

            if (HasMaximum && length > MaximumLength)
                return false;

            return true;
        }
    }
}
