/*
 * Passes when the value's ToString text parses back as a date under the current culture.
 * DateTimeOffset values are parsed as DateTimeOffset; everything else, plain strings included, is
 * parsed as DateTime.
 */
using System;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class IsDateTimeRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (value == null)
                return false;

            //Check for DateTimeOffset
            if (value is DateTimeOffset)
            {
                return DateTimeOffset.TryParse(value.ToString(), out var _);
            }

            return DateTime.TryParse(value.ToString(), out var _);
        }
    }
}
