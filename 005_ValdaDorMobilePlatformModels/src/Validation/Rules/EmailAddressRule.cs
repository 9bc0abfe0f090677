/*
 * Checks that a non-blank string has the shape local@domain: dot-separated atoms on the left, and
 * on the right one or more labels followed by a dot and then a final label, with no label starting
 * or ending in a hyphen.
 */
using System;
using System.Text.RegularExpressions;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class EmailAddressRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is string stringValue))
                return false;

            if (string.IsNullOrWhiteSpace(stringValue))
                return false;

            var regex = new Regex(
                @"\A(?:[A-Za-z0-9!#$%&'*+\/=?^_`{|}~-]+(?:\.[A-Za-z0-9!#$%&'*+\/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?)\Z",
                RegexOptions.None,
                TimeSpan.FromMilliseconds(200));
            var match = regex.Match(stringValue);

            return match.Success;

            //https://docs.microsoft.com/en-gb/dotnet/standard/base-types/how-to-verify-that-strings-are-in-valid-email-format
        }
    }
}
