/*
 * Exercises each validation rule on its own through Check, then ValidatableObject, which runs a
 * list of rules against its Value. Each rule takes an object and returns a bool, so the cases
 * probe both the accepted formats and how a rule treats null, empty strings and values of an
 * unexpected type. The final test shows how a field combines its rules: every rule runs, and each
 * failing rule adds its ValidationMessage to Errors in the order the rules were added. The
 * valid-state callback is then told the outcome.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.General;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Xunit;

namespace ValdaDor.Mobile.Tests.PlatformModels
{
    public class ValidationRuleTests
    {
        [Fact]
        public void Text_rules_require_content_digits_and_length_limits()
        {
            // Whitespace counts as empty, and a non-string value such as an int is rejected rather
            // than converted.
            var notEmpty = new IsNotNullOrEmptyRule();
            Assert.True(notEmpty.Check("x"));
            Assert.False(notEmpty.Check("   "));
            Assert.False(notEmpty.Check(null));
            Assert.False(notEmpty.Check(5));

            // Only plain digits pass: spaces and a leading plus fail, and an empty string is not
            // treated as numeric.
            var numeric = new NumericRule();
            Assert.True(numeric.Check("0831234567"));
            Assert.False(numeric.Check("083 123 4567"));
            Assert.False(numeric.Check("+27831234567"));
            Assert.False(numeric.Check(""));
            Assert.False(numeric.Check(null));

            // Both bounds are inclusive: lengths 10 and 16 pass, 9 and 17 fail, and null fails
            // once a minimum is set.
            var length = new StringLengthRule { HasMinimum = true, HasMaximum = true, MinimumLength = 10, MaximumLength = 16 };
            Assert.True(length.Check("0831234567"));
            Assert.True(length.Check("0123456789012345"));
            Assert.False(length.Check("083123456"));
            Assert.False(length.Check("01234567890123456"));
            Assert.False(length.Check(null));

            // With only a maximum, null and empty count as length zero and pass, while four
            // characters exceed the maximum of 3.
            var maximumOnly = new StringLengthRule { HasMaximum = true, MaximumLength = 3 };
            Assert.True(maximumOnly.Check(""));
            Assert.True(maximumOnly.Check(null));
            Assert.False(maximumOnly.Check("abcd"));

            var containsNumber = new ContainsANumberRule();
            Assert.True(containsNumber.Check("abc1"));
            Assert.False(containsNumber.Check("abc"));
        }

        [Fact]
        public void Password_rules_check_length_case_special_characters_and_match()
        {
            // The bounds are inclusive as in StringLengthRule: 8 and 12 characters pass, 7 and 13
            // fail.
            var length = new PasswordLengthRule { HasMinimum = true, HasMaximum = true, MinimumLength = 8, MaximumLength = 12 };
            Assert.True(length.Check("12345678"));
            Assert.False(length.Check("1234567"));
            Assert.False(length.Check("1234567890123"));

            // With both limits off a password is still required.
            var required = new PasswordLengthRule();
            Assert.True(required.Check("a"));
            Assert.False(required.Check(""));
            Assert.False(required.Check(null));

            var upper = new UppercasePasswordRule();
            // The failing case has a digit and a symbol but no capital letter, so only an
            // uppercase letter satisfies this rule.
            Assert.True(upper.Check("abCd"));
            Assert.False(upper.Check("abcd1!"));

            var special = new SpecialCharacterComplexityRule();
            // Punctuation such as ! and @ counts as special; letters, digits and a space do not.
            Assert.True(special.Check("abc!"));
            Assert.True(special.Check("a@b"));
            Assert.False(special.Check("abc123"));
            Assert.False(special.Check("abc 123"));

            // The comparison against Password is exact and case-sensitive, and an empty
            // confirmation fails.
            var compare = new ComparePasswordRule { Password = "Secret1!" };
            Assert.True(compare.Check("Secret1!"));
            Assert.False(compare.Check("secret1!"));
            Assert.False(compare.Check(""));
        }

        [Fact]
        public void Email_rule_accepts_plain_addresses_only()
        {
            // The accepted address has a dotted domain. A domain without a dot, a space in the
            // local part, an empty local part, an empty string and null all fail.
            var rule = new EmailAddressRule();

            Assert.True(rule.Check("jane.doe@example.co.za"));
            Assert.False(rule.Check("jane.doe@example"));
            Assert.False(rule.Check("jane doe@example.com"));
            Assert.False(rule.Check("@example.com"));
            Assert.False(rule.Check(""));
            Assert.False(rule.Check(null));
        }

        [Fact]
        public void Card_rules_accept_known_brands_and_future_expiry_dates()
        {
            // Spaces and dashes between digit groups are ignored, and a masked number with
            // asterisks is accepted. Numbers starting 4, 37, 305, 55, 2221, 122 and 7 pass, while
            // the 6011 number, a twelve-digit number and one containing a letter fail.
            var card = new CreditCardRule();
            Assert.True(card.Check("4111111111111111"));
            Assert.True(card.Check("4111 1111 1111 1111"));
            Assert.True(card.Check("4111-1111-1111-1111"));
            Assert.True(card.Check("378282246310005"));
            Assert.True(card.Check("30569309025904"));
            Assert.True(card.Check("5555555555554444"));
            Assert.True(card.Check("2221000000000009"));
            Assert.True(card.Check("122000000000003"));
            Assert.True(card.Check("7000000000000000"));
            Assert.True(card.Check("**** **** **** 1111"));
            Assert.False(card.Check("6011111111111117"));
            Assert.False(card.Check("411111111111"));
            Assert.False(card.Check("4111x11111111111"));
            Assert.False(card.Check(""));

            // Expiry is MM/yyyy built from the clock so the cases stay relative to now. Next year
            // passes; last year and the current month both fail, so only months after the current
            // one count. Month 13 fails, and so does a value without the slash.
            var expiry = new CreditCardExpiryDateRule();
            var nextYear = DateTime.Now.Year + 1;
            Assert.True(expiry.Check($"07/{nextYear}"));
            Assert.False(expiry.Check($"07/{DateTime.Now.Year - 1}"));
            Assert.False(expiry.Check($"{DateTime.Now.Month:00}/{DateTime.Now.Year}"));
            Assert.False(expiry.Check($"13/{nextYear}"));
            Assert.False(expiry.Check($"07{nextYear}"));
        }

        [Fact]
        public void Amount_rules_need_a_positive_value_within_the_maximum()
        {
            // Accepts a decimal, or a numeric string, that is greater than zero; zero, a negative
            // string and text fail.
            var decimalRule = new DecimalAndNotZeroRule();
            Assert.True(decimalRule.Check(12.5m));
            Assert.True(decimalRule.Check("3"));
            Assert.False(decimalRule.Check(0m));
            Assert.False(decimalRule.Check("-1"));
            Assert.False(decimalRule.Check("abc"));

            // The result depends on the boxed type as well as the value: an int and a double above
            // zero pass, a zero decimal fails, and a long is expected to fail even though it is
            // positive.
            var numeric = new IsNumericAndNotZeroRule();
            Assert.True(numeric.Check(1));
            Assert.True(numeric.Check(0.5d));
            Assert.False(numeric.Check(0m));
            Assert.False(numeric.Check(5L));

            // Works as an inclusive upper limit: 100 passes against MaximumValue 100 and 100.01
            // fails. A boxed int is expected to fail, and a MaximumValue of 0 switches the limit
            // off, so one million passes.
            var maximum = new IsGreaterThanValueRule { MaximumValue = 100m };
            Assert.True(maximum.Check(100m));
            Assert.False(maximum.Check(100.01m));
            Assert.False(maximum.Check(50));
            Assert.True(new IsGreaterThanValueRule { MaximumValue = 0m }.Check(1000000m));
        }

        [Fact]
        public void Selection_rules_judge_picked_values_by_their_property_type()
        {
            // The property is found by name on whatever object is passed, and counts as set when
            // it differs from its type's default: '\0' for the char on Seat and Gender, null for
            // the string on Title.
            var seat = new IsPropertySetRule { PropertyToCheckName = "Value" };
            Assert.False(seat.Check(new Seat()));
            Assert.True(seat.Check(new Seat { Value = 'W' }));
            Assert.False(seat.Check(new Title()));
            Assert.True(seat.Check(new Title { Value = "Mr" }));
            Assert.False(seat.Check(new Gender()));
            Assert.True(seat.Check(new Gender { Value = 'F' }));
            Assert.False(seat.Check(null));

            // A zero TimeSpan counts as unset, so a new Time fails and a time of 13:45 passes.
            var time = new IsPropertySetRule { PropertyToCheckName = "SelectedTime" };
            Assert.False(time.Check(new Time()));
            Assert.True(time.Check(new Time { SelectedTime = new TimeSpan(13, 45, 0) }));

            // An int Id of 0 is unset. A property name the type lacks, an enum value outside the
            // defined members and an empty list all count as not set, while a list with one item
            // is set.
            var id = new IsPropertySetRule { PropertyToCheckName = "Id" };
            Assert.False(id.Check(new MasterCountry()));
            Assert.True(id.Check(new MasterCountry { Id = 3 }));
            Assert.False(new IsPropertySetRule { PropertyToCheckName = "Missing" }.Check(new MasterCountry()));
            Assert.False(new IsPropertySetRule { PropertyToCheckName = "Type" }.Check(new { Type = (AttachmentFileType)42 }));
            Assert.False(new IsPropertySetRule { PropertyToCheckName = "Items" }.Check(new { Items = new List<int>() }));
            Assert.True(new IsPropertySetRule { PropertyToCheckName = "Items" }.Check(new { Items = new List<int> { 1 } }));

            // IsCheckedRule accepts only a boxed true, not the string "true";
            // IsCheckedPropertyRule reads a named bool property the same way.
            Assert.True(new IsCheckedRule().Check(true));
            Assert.False(new IsCheckedRule().Check("true"));
            Assert.True(new IsCheckedPropertyRule { PropertyToCheckName = "Accepted" }.Check(new { Accepted = true }));
            Assert.False(new IsCheckedPropertyRule { PropertyToCheckName = "Accepted" }.Check(new { Accepted = false }));

            Assert.True(new ListHasItemsRule().Check(new[] { 1 }));
            Assert.False(new ListHasItemsRule().Check(new List<string>()));

            // A GUID string passes only when it parses and is not Guid.Empty; unparsable text
            // fails.
            Assert.True(new IsValidGuidRule().Check(Guid.NewGuid().ToString()));
            Assert.False(new IsValidGuidRule().Check(Guid.Empty.ToString()));
            Assert.False(new IsValidGuidRule().Check("not-a-guid"));

            Assert.True(new IsDateTimeRule().Check(new DateTime(1980, 1, 1)));
            Assert.False(new IsDateTimeRule().Check(null));
        }

        [Fact]
        public void Rsa_id_rule_checks_birth_date_citizenship_and_check_digit()
        {
            // Each rejected number breaks one thing the test name lists: a changed final digit, a
            // 29 February date in a year that is not a leap year, a changed citizenship digit, a
            // missing digit or a letter. Null also fails.
            var rule = new RSAIdNumberRule();

            Assert.True(rule.Check("8001015009087"));
            Assert.True(rule.Check("0002295009084"));
            Assert.False(rule.Check("8001015009088"));
            Assert.False(rule.Check("0102295009082"));
            Assert.False(rule.Check("8001015009285"));
            Assert.False(rule.Check("800101500908"));
            Assert.False(rule.Check("80010150090a7"));
            Assert.False(rule.Check(null));
        }

        [Fact]
        public void Validatable_object_collects_every_failing_message_in_rule_order()
        {
            var changes = new List<bool>();
            // The callback is set before any rule runs, so the list records every outcome reported
            // to it.
            var field = new ValidatableObject<string> { OnIsValidChangeEvent = changes.Add };
            field.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "required" });
            field.Validations.Add(new NumericRule { ValidationMessage = "digits" });
            field.Validations.Add(new StringLengthRule { HasMinimum = true, MinimumLength = 3, ValidationMessage = "short" });

            // "1a" is not empty, so the required rule passes. It then fails both the digits rule
            // and the minimum-length rule, and both messages are kept rather than stopping at the
            // first.
            field.Value = "1a";
            Assert.False(field.Validate());
            Assert.Equal(new[] { "digits", "short" }, field.Errors);
            Assert.True(field.HasErrors);

            // Errors is rebuilt on each Validate, so a passing value leaves it empty and HasErrors
            // false.
            field.Value = "123";
            Assert.True(field.Validate());
            Assert.Empty(field.Errors);
            Assert.False(field.HasErrors);
            // The callback receives false after the first Validate and true after the second.
            Assert.Equal(new[] { false, true }, changes);
        }
    }
}
