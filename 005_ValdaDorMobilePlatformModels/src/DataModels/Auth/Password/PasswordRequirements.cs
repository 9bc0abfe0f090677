/*
 * Holds password length limits, with a flag for each that says whether the limit is checked, plus
 * a flag that requires a complex password.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password
{
    public class PasswordRequirements
    {
        public int MinLength { get; set; }
        public bool ValidateMinLength { get; set; }

        public int MaxLength { get; set; }
        public bool ValidateMaxLength { get; set; }
        public bool EnforceComplexPassword { get; set; }
    }
}
