/*
 * Drives the form contexts of the login, registration, password reset, profile and card screens
 * through their validate methods. It checks which fields end up valid and which error messages
 * each field holds. Each test builds a fresh context, sets field values directly and then calls a
 * whole-form method such as Validate, ValidatePersonalDetails or ValidateContactDetails. Several
 * steps depend on earlier ones in the same test: a field's errors are read only after the call
 * that filled them, and a changed value counts only after a new validate call.
 */
using System;
using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
using ValdaDor.Mobile.Platform.Models.ContextModels.CreditCard;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using Xunit;

namespace ValdaDor.Mobile.Tests.PlatformModels
{
    public class ContextValidationTests
    {
        [Fact]
        public void Login_needs_a_valid_email_and_a_password_and_reports_both()
        {
            var context = new LoginContext();
            context.EmailAddress.Value = "jane@example";
            context.Password.Value = " ";

            // The entries run ValidationCommand when they lose focus.
            context.EmailAddress.ValidationCommand.Execute(null);
            // Only the email entry ran its command, so the password is still expected to report
            // valid even though it holds only whitespace; IsValid reflects the last validation
            // run, not the current value.
            Assert.False(context.EmailAddress.IsValid);
            Assert.True(context.Password.IsValid);

            // Validate checks every field, so the whitespace password now fails as well, and each
            // field carries exactly one message.
            Assert.False(context.Validate());
            Assert.Equal(new[] { "A valid Email Address is required" }, context.EmailAddress.Errors);
            Assert.Equal(new[] { "A Password is required" }, context.Password.Errors);

            // The corrected values take effect through the next Validate call; setting Value alone
            // is not asserted to change IsValid.
            context.EmailAddress.Value = "jane@example.com";
            context.Password.Value = "secret";
            Assert.True(context.Validate());

            // The forgot-password context needs only a well-formed email address; text with spaces
            // and no domain fails.
            var forgot = new ForgotPasswordContext();
            forgot.EmailAddress.Value = "not an email";
            Assert.False(forgot.Validate());
            forgot.EmailAddress.Value = "jane@example.com";
            Assert.True(forgot.Validate());
        }

        [Fact]
        public void Register_accepts_an_email_or_a_mobile_number_and_clears_the_unused_route()
        {
            // Supplying only an email is expected to choose the email route, and the mobile
            // fields, though empty, are then reported valid with no errors rather than failing as
            // required.
            var byEmail = new RegisterOtpContext();
            byEmail.EmailAddress.Value = "jane@example.com";
            Assert.True(byEmail.Validate());
            Assert.False(byEmail.IsMobileOtp);
            Assert.True(byEmail.MobileNumber.IsValid);
            Assert.Empty(byEmail.MobileNumber.Errors);

            // A country with a dialing code plus a ten-digit number selects the mobile route, and
            // the email field is left valid and error-free in the same way.
            var byMobile = new RegisterOtpContext();
            byMobile.MobileCountry.Value = new MasterCountry { Code = "ZA", DialingCode = "+27" };
            byMobile.MobileNumber.Value = "0831234567";
            Assert.True(byMobile.Validate());
            Assert.True(byMobile.IsMobileOtp);
            Assert.True(byMobile.EmailAddress.IsValid);
            Assert.Empty(byMobile.EmailAddress.Errors);

            // No email, a country without a dialing code and a six-digit number give no usable
            // route; each mobile field keeps one message, and the short all-digit number is still
            // expected to carry the digits message.
            var neither = new RegisterOtpContext();
            neither.MobileCountry.Value = new MasterCountry();
            neither.MobileNumber.Value = "083123";
            Assert.False(neither.Validate());
            Assert.Equal(new[] { "Please select a dialing code" }, neither.MobileCountry.Errors);
            Assert.Equal(new[] { "Please only enter digits" }, neither.MobileNumber.Errors);

            // ValidateOtp looks only at OneTimePassword, so it does not depend on which route
            // Validate chose.
            Assert.False(neither.ValidateOtp());
            neither.OneTimePassword.Value = "1234";
            Assert.True(neither.ValidateOtp());
        }

        [Fact]
        public void Reset_password_follows_the_requirements_and_needs_a_matching_confirmation()
        {
            // Requirements is set before AddValidations, which turns it into rules on Password;
            // the plain context below never calls AddValidations and accepts a three-character
            // password.
            var context = new ResetPasswordContext
            {
                Requirements = new PasswordRequirements
                {
                    MinLength = 8, ValidateMinLength = true, MaxLength = 20, ValidateMaxLength = true, EnforceComplexPassword = true
                }
            };
            context.AddValidations();

            // Eight characters meets MinLength and stays under MaxLength, yet three errors are
            // expected, so they come from the complexity enforcement rather than from length.
            context.Password.Value = "password";
            context.ConfirmPassword.Value = "password";
            Assert.False(context.Validate());
            Assert.Equal(3, context.Password.Errors.Count);

            // The password now meets every requirement, so the only failure is the confirmation,
            // which differs in its last character.
            context.Password.Value = "Passw0rd!";
            context.ConfirmPassword.Value = "Passw0rd?";
            Assert.False(context.Validate());
            Assert.True(context.Password.IsValid);
            Assert.Equal(new[] { "Passwords do not match" }, context.ConfirmPassword.Errors);

            context.ConfirmPassword.Value = "Passw0rd!";
            Assert.True(context.Validate());

            // Without requirements or AddValidations, any non-empty matching pair passes, while
            // ValidatePasswordAction still rejects an empty password.
            var plain = new ResetPasswordContext();
            plain.Password.Value = "abc";
            plain.ConfirmPassword.Value = "abc";
            Assert.True(plain.Validate());
            plain.Password.Value = "";
            Assert.False(plain.ValidatePasswordAction());
        }

        [Fact]
        public void Personal_details_need_an_rsa_id_for_citizens_and_a_country_for_others()
        {
            var context = new UserProfileContext();
            context.Title.Value = new Title { Value = "Dr", DisplayValue = "Dr" };
            context.FirstName.Value = "Jane";
            context.LastName.Value = "Doe";
            context.Gender.Value = new Gender { Value = 'F' };
            context.DateOfBirth.Value = new DateTime(1980, 1, 1);
            context.IsSaCitizen.Value = true;
            context.IdNumber.Value = "8001015009088";

            // This ID number is expected to fail and the one ending in 7 to pass; the two differ
            // only in the final digit.
            Assert.False(context.ValidatePersonalDetails());
            Assert.Equal(new[] { "A valid RSA ID Number is required" }, context.IdNumber.Errors);

            context.IdNumber.Value = "8001015009087";
            Assert.True(context.ValidatePersonalDetails());

            // Turning citizenship off moves the requirement from IdNumber to Country, which needs
            // a set Code: an empty country fails and one with a code passes.
            context.IsSaCitizen.Value = false;
            context.Country.Value = new MasterCountry();
            Assert.False(context.ValidatePersonalDetails());
            context.Country.Value = new MasterCountry { Code = "BW" };
            Assert.True(context.ValidatePersonalDetails());

            // An empty Title and a 26-character first name are each expected to fail with a single
            // message, so the first name has a length cap below 26.
            context.Title.Value = new Title();
            context.FirstName.Value = new string('a', 26);
            Assert.False(context.ValidatePersonalDetails());
            Assert.Equal(new[] { "Select a Title" }, context.Title.Errors);
            Assert.Equal(new[] { "A valid First name is required" }, context.FirstName.Errors);
        }

        [Fact]
        public void Contact_details_need_a_mobile_number_while_work_number_and_cc_are_optional()
        {
            var context = new UserProfileContext();
            context.EmailAddress.Value = "jane@example.com";
            context.MobileCountry.Value = new MasterCountry { DialingCode = "+27" };
            context.MobileNumber.Value = "0831234567";
            context.WorkCountry.Value = new MasterCountry();

            // An empty WorkCountry passes alongside an empty WorkNumber, which makes the work line
            // optional.
            Assert.True(context.ValidateContactDetails());

            // An optional CC address is still checked when present: a local part with nothing
            // after the at sign fails, and clearing the field restores validity.
            context.EmailAddressCc.Value = "cc@";
            Assert.False(context.ValidateContactDetails());
            context.EmailAddressCc.Value = "";

            // A work number containing a space fails the digits check; it is cleared again so that
            // the next step tests only the mobile number.
            context.WorkNumber.Value = "011 555";
            Assert.False(context.ValidateContactDetails());
            context.WorkNumber.Value = "";

            // An empty mobile number fails three rules, and all three messages are kept in rule
            // order, two of them sharing the digits text.
            context.MobileNumber.Value = "";
            Assert.False(context.ValidateContactDetails());
            Assert.Equal(
                new[] { "Please enter your mobile number", "Please only enter digits", "Please only enter digits" },
                context.MobileNumber.Errors);
        }

        [Fact]
        public void Credit_card_form_detects_the_brand_and_checks_number_expiry_and_names()
        {
            var context = new UserCreditCardContext();

            // Type is derived whenever Number changes, without calling Validate. Separators are
            // ignored: the 3782 number gives AX, a leading 7 gives SF and the 6011 number gives an
            // empty type.
            context.Number.Value = "3782-822463-10005";
            Assert.Equal("AX", context.Type.Value.Type);
            context.Number.Value = "7000 0000 0000 0000";
            Assert.Equal("SF", context.Type.Value.Type);
            context.Number.Value = "6011111111111117";
            Assert.Equal("", context.Type.Value.Type);

            // The expiry uses the previous year so the case stays in the past whenever it runs.
            // HolderName passes, while the unrecognised number, the past expiry and the empty
            // alias each add one message.
            context.FullExpiryDate.Value = $"01/{DateTime.Now.Year - 1}";
            context.HolderName.Value = "J Doe";
            context.Alias.Value = "";
            Assert.False(context.Validate());
            Assert.Equal(new[] { "Enter a Valid Card Number" }, context.Number.Errors);
            Assert.Equal(new[] { "Enter a Valid Expiry. Eg. 07/2021" }, context.FullExpiryDate.Errors);
            Assert.Equal(new[] { "Enter card alias" }, context.Alias.Errors);

            // A recognised number, an expiry next year and an alias make the form pass, and the
            // type is re-derived as VI.
            context.Number.Value = "4111111111111111";
            context.FullExpiryDate.Value = $"07/{DateTime.Now.Year + 1}";
            context.Alias.Value = "Travel card";
            Assert.True(context.Validate());
            Assert.Equal("VI", context.Type.Value.Type);
        }
    }
}
