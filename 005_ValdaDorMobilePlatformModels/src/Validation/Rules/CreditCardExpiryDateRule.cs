/*
 * Accepts expiry text made of a month, a slash and a four-digit year that lies after the current
 * month. A regex checks the format first, then both parts are parsed as integers and compared with
 * DateTime.Now.
 */
using System;
using System.Text.RegularExpressions;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class CreditCardExpiryDateRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            if (string.IsNullOrEmpty(stringValue))
                return false;

            bool regExCheck        = Regex.Match(stringValue, @"^([0-9]|0[1-9]|1[0-2]{1,2})\/(20[0-9]\d|2099{4})$").Success;
            if (!regExCheck) return false;
            var dateArray = stringValue.Split('/');
            var month = Convert.ToInt32(dateArray[0]);
            var year = Convert.ToInt32(dateArray[1]);
            if (year < DateTime.Now.Year) return false;
            // Within the current year the month must be strictly later: in month 5, "05" fails and
            // "06" passes. Any later year passes whatever the month.
            if (year == DateTime.Now.Year)
            {
                return month > DateTime.Now.Month;
            }

            return true;
        }
    }
}
