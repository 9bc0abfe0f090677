using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    /// <summary>
    /// A password is required: blank text always fails. Its length is then checked against the
    /// minimum and maximum whose Has flags are set.
    /// </summary>
    public class PasswordLengthRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";
        public bool HasMinimum { get; set; }
        public bool HasMaximum { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            if (string.IsNullOrEmpty(stringValue))
                return false;

            if (HasMinimum && stringValue.Length < MinimumLength)
                return false;

            if (HasMaximum && stringValue.Length > MaximumLength)
                return false;

            return true;
        }
    }
}
