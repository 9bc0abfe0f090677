using System;
using System.Globalization;
using System.Linq;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    /// <summary>
    /// Checks a South African ID number, YYMMDD SSSS C A Z: 13 digits that start with a real
    /// date of birth, a citizenship digit C of 0 or 1, and a last digit Z that is the Luhn check
    /// digit of the first twelve.
    /// </summary>
    public class RSAIdNumberRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            var idNumber = stringValue.Trim();
            if (idNumber.Length != 13 || !idNumber.All(c => c >= '0' && c <= '9'))
                return false;

            // A 29 February is accepted when it falls in a leap year of either century.
            var birthDate = idNumber.Substring(0, 6);
            if (!isDate("19" + birthDate) && !isDate("20" + birthDate))
                return false;

            if (idNumber[10] != '0' && idNumber[10] != '1')
                return false;

            return passesLuhn(idNumber);
        }

        private static bool isDate(string yyyyMMdd)
        {
            return DateTime.TryParseExact(yyyyMMdd, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        private static bool passesLuhn(string digits)
        {
            var sum = 0;
            var doubleIt = false;
            for (var i = digits.Length - 1; i >= 0; i--)
            {
                var digit = digits[i] - '0';
                if (doubleIt)
                {
                    digit *= 2;
                    if (digit > 9)
                        digit -= 9;
                }

                sum += digit;
                doubleIt = !doubleIt;
            }

            return sum % 10 == 0;
        }
    }
}
