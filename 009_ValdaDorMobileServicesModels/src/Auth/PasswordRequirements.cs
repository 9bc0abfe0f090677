/*
 * Password rules: minimum and maximum length, each with a flag saying whether it is checked, plus
 * a complexity flag.
 */
namespace ValdaDor.Mobile.Services.Models.Auth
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
