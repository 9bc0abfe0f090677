using System.Linq;

namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// Splits a phone number as the profile and OTP forms hold it (digits only, the country code
    /// kept apart) into its dialling code and telephone number, as the wire models carry them: the
    /// telephone number is the last seven digits and the dialling code is what comes before, so
    /// "0825550101" gives "082" and "5550101". Anything but digits is ignored; a number of seven
    /// digits or fewer has no dialling code.
    /// </summary>
    public static class TelephoneHelpers
    {
        private const int TelephoneNumberLength = 7;

        public static string GetDialCode(string number)
        {
            var digits = onlyDigits(number);
            return digits.Length > TelephoneNumberLength ? digits.Substring(0, digits.Length - TelephoneNumberLength) : "";
        }

        public static string GetTelephoneNumber(string number)
        {
            var digits = onlyDigits(number);
            return digits.Length > TelephoneNumberLength ? digits.Substring(digits.Length - TelephoneNumberLength) : digits;
        }

        private static string onlyDigits(string number)
        {
            return new string((number ?? "").Where(char.IsDigit).ToArray());
        }
    }
}
