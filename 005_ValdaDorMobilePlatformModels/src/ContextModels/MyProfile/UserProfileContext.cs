/*
 * Backs a user profile form in which most fields are ValidatableObject wrappers, each carrying a
 * value, placeholder text, a Prism command that revalidates that one field, and a list of rules.
 * The constructor nulls every wrapper, then setupProperties builds all of them and calls
 * AddValidations, which attaches the rules and so needs the wrappers to exist first. SetProfile
 * copies a loaded UserProfile into the wrappers' values, resolving title, gender, countries and
 * approval limit against lookup lists. ValidatePersonalDetails and ValidateContactDetails each
 * combine per-field Validate*Action results for one form section, while Validate itself returns
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    /// <summary>
    /// User Profile context.
    /// </summary>
    public class UserProfileContext : BaseModelContext
    {
        /// <summary>
        /// Plain value with no wrapper and no rules; SetProfile replaces it with the matching entry
        /// from the approval limit list.
        /// </summary>
        public ApprovalLimit ApprovalLimit;
        public ValidatableObject<MasterCountry> Country;
        public ValidatableObject<DateTime?> DateOfBirth;
        public ValidatableObject<string> EmailAddress;
        public ValidatableObject<string> EmailAddressCc;
        public ValidatableObject<string> EmployeeNumber;
        public ValidatableObject<string> FirstName;
        public ValidatableObject<Gender> Gender;
        public ValidatableObject<string> IdNumber;
        /// <summary>
        /// Plain fields like this one are copied straight from the profile in SetProfile and are
        /// never validated.
        /// </summary>
        public bool IsActive;
        public ValidatableObject<bool> IsSaCitizen;
        public ValidatableObject<bool> IsVerified;
        public ValidatableObject<string> LastName;
        public ValidatableObject<MasterCountry> MobileCountry;
        public ValidatableObject<string> MobileNumber;
        public ValidatableObject<string> Nickname;
        public int? PolicyGroupId;
        public string PolicyGroupName;
        public ValidatableObject<bool> SendSms;
        public ValidatableObject<Title> Title;
        /// <summary>
        /// Holds -1 until SetProfile copies the profile's id into it.
        /// </summary>
        public int UserId;
        public ValidatableObject<MasterCountry> WorkCountry;
        public ValidatableObject<string> WorkNumber;

        public string Code;

        /// <summary>
        /// Constructor.
        /// </summary>
        public UserProfileContext()
        {
            // Starts as an empty ApprovalLimit rather than null, so reading its members before
            // SetProfile does not dereference null.
            ApprovalLimit = new PlatformModels.PickerValue.ApprovalLimit();
            // Each wrapper nulled here is rebuilt by setupProperties before the constructor
            // returns.
            Country = null;
            DateOfBirth = null;
            EmailAddress = null;
            EmailAddressCc = null;
            EmployeeNumber = null;
            FirstName = null;
            Gender = null;
            IdNumber = null;
            IsActive = false;
            IsSaCitizen = null;
            IsVerified = null;
            LastName = null;
            MobileCountry = null;
            MobileNumber = null;
            Nickname = null;
            PolicyGroupId = null;
            PolicyGroupName = "";
            SendSms = null;
            Title = null;
            UserId = -1;
            WorkCountry = null;
            WorkNumber = null;

            Code = "";
            // Must come last: setupProperties builds the wrappers that every later call, including
            // SetProfile, writes into.
            setupProperties();
        }

        /// <summary>
        /// Set profile details from UserProfile.
        /// </summary>
        /// <param name="profile">The user profile details.</param>
        /// <param name="titles">The list of titles.</param>
        /// <param name="genders">The list of genders.</param>
        /// <param name="approvalLimits">The list of approval limits.</param>
        /// <param name="countriesResponse">The list of countries.</param>
        public void SetProfile(UserProfile profile, List<Title> titles, List<Gender> genders,
            List<ApprovalLimit> approvalLimits, List<MasterCountry> countriesResponse)
        {
            // Writes into the Value of the existing wrappers instead of replacing them, so the
            // rules and commands attached in setupProperties stay in place. It needs a non-null
            // profile and non-null lookup lists, since each is dereferenced.
            this.UserId = profile.UserId;
            this.IsActive = profile.IsActive;
            this.PolicyGroupId = profile.PolicyGroupId;
            this.PolicyGroupName = profile.PolicyGroupName;
            this.IsVerified.Value = profile.IsVerified;
            this.EmailAddress.Value = profile.Email;
            this.EmailAddressCc.Value = profile.EmailCc;

            this.EmailAddress.Value = profile.Email;
            // Takes the first country whose DialingCode equals the profile's mobile country code;
            // with no match an empty MasterCountry is stored, so the wrapper's Value is not null
            // after this call. Every listed country needs a non-null DialingCode, because Equals
            // is called on it.
            this.MobileCountry.Value = countriesResponse
                .Where(x => x.DialingCode.Equals(profile.MobileCountryCode))
                .Select(x => x).FirstOrDefault() ?? new MasterCountry();
            this.MobileNumber.Value = profile.MobileNo;
            this.WorkCountry.Value = countriesResponse.Where(x => x.DialingCode.Equals(profile.WorkCountryCode))
                .Select(x => x).FirstOrDefault() ?? new MasterCountry();
            this.WorkNumber.Value = profile.WorkNo;
            this.EmployeeNumber.Value = profile.EmployeeNumber;
            // Titles and genders are matched on their Value against the profile's stored value,
            // with the same first-match and empty-object fallback as the countries.
            this.Title.Value = titles.Where(x => x.Value.Equals(profile.Title))
                .Select(x => x).FirstOrDefault() ?? new Title();
            this.FirstName.Value = profile.Firstname;
            this.LastName.Value = profile.Surname;
            this.Nickname.Value = profile.NickName;
            this.Gender.Value = genders.Where(x => x.Value.Equals(profile.Gender))
                .Select(x => x).FirstOrDefault() ?? new Gender();
            this.IsSaCitizen.Value = profile.IsSaCitizen;
            this.IdNumber.Value = profile.IdNumber;
            // The country of residence is matched on Code, whereas the mobile and work countries
            // are matched on DialingCode.
            this.Country.Value = countriesResponse.Where(x => x.Code.Equals(profile.CountryCode))
                .Select(x => x).FirstOrDefault() ?? new MasterCountry();
            this.DateOfBirth.Value = profile.DateOfBirth;
            // Assigned directly rather than through .Value, because ApprovalLimit is not a
            // wrapper.
            this.ApprovalLimit = approvalLimits.Where(x => x.Value.Equals(profile.ApprovalLimit))
                .Select(x => x).FirstOrDefault() ?? new ApprovalLimit();
            this.SendSms.Value = profile.SendSms;

            this.Code = profile.Code;
        }

        /// <summary>
        /// Dereferences every wrapper it adds rules to, so it can only run after setupProperties
        /// has built them.
        /// </summary>
        public override void AddValidations()
        {
            // Person Details
            Title.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a Title",
                PropertyToCheckName = "Value"
            });
            // First and last names must be 1 to 25 characters; for example a 26-character name
            // fails.
            FirstName.Validations.Add(new StringLengthRule
            {
                ValidationMessage = "A valid First name is required",
                HasMinimum = true,
                HasMaximum = true,
                MinimumLength = 1,
                MaximumLength = 25,
                ValueName = "First Name"
            });
            LastName.Validations.Add(new StringLengthRule
            {
                ValidationMessage = "A valid Last name is required",
                HasMinimum = true,
                HasMaximum = true,
                MinimumLength = 1,
                MaximumLength = 25,
                ValueName = "Last Name"
            });
            // Although this rule asks for at least one character, the nickname checks skip it when
            // the value is empty, so an empty nickname passes.
            Nickname.Validations.Add(new StringLengthRule
            {
                ValidationMessage = "A valid Nickname is required",
                HasMinimum = true,
                HasMaximum = true,
                MinimumLength = 1,
                MaximumLength = 25,
                ValueName = "Nickname"
            });
            Gender.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a Gender",
                PropertyToCheckName = "Value"
            });
            DateOfBirth.Validations.Add(new IsDateTimeRule
            {
                ValidationMessage = "A valid Date of Birth is required",
            });
            // This rule only runs when IsSaCitizen is true, through ValidateIdNumberAction.
            IdNumber.Validations.Add(new RSAIdNumberRule
            {
                ValidationMessage = "A valid RSA ID Number is required",
            });

            // Contact Details
            EmailAddress.Validations.Add(new EmailAddressRule
            {
                ValidationMessage = "A valid Email Address is required",
            });
            // The same email rule as the main address, but ValidateEmailAddressCcAction skips it
            // when the CC is empty, so the CC is optional.
            EmailAddressCc.Validations.Add(new EmailAddressRule
            {
                ValidationMessage = "A valid Email Address is required",
            });
            // The phone country pickers check that DialingCode is set, and the residence country
            // (below) checks Code; these are the same keys SetProfile matches on.
            MobileCountry.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a Country",
                PropertyToCheckName = "DialingCode"
            });
            // Mobile numbers must be non-empty, digits only and 10 to 16 long; for example
            // "0123456789" has 10 digits and meets the length rule, while "12345" fails it.
            MobileNumber.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Please enter your mobile number",
            });
            MobileNumber.Validations.Add(new NumericRule
            {
                ValidationMessage = "Please only enter digits",
            });
            MobileNumber.Validations.Add(new StringLengthRule
            {
                ValidationMessage = "Please only enter digits",
                HasMinimum = true,
                HasMaximum = true,
                MinimumLength = 10,
                MaximumLength = 16,
                ValueName = "Mobile Number"
            });
            WorkCountry.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a Country",
                PropertyToCheckName = "DialingCode"
            });
            // The same three rules as the mobile number, but ValidateWorkNumberAction skips them
            // when the work number is empty, so it is optional.
            WorkNumber.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Please enter your work number",
            });
            WorkNumber.Validations.Add(new NumericRule
            {
                ValidationMessage = "Please only enter digits",
            });
            WorkNumber.Validations.Add(new StringLengthRule
            {
                ValidationMessage = "Please only enter digits",
                HasMinimum = true,
                HasMaximum = true,
                MinimumLength = 10,
                MaximumLength = 16,
                ValueName = "Work Number"
            });
            // Employee number rules run only through this field's own command; neither section
            // validator calls ValidateEmployeeNumberAction.
            EmployeeNumber.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Please enter your Employee Number",
            });
            EmployeeNumber.Validations.Add(new StringLengthRule
            {
                ValidationMessage = "Please enter your Employee Number",
                HasMinimum = true,
                HasMaximum = true,
                MinimumLength = 1,
                MaximumLength = 20,
                ValueName = "Employee Number",
            });
            Country.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a Country of Residence",
                PropertyToCheckName = "Code"
            });
        }

        /// <summary>
        /// Validation of the context.
        /// </summary>
        /// <returns>True or false is returned.</returns>
        public override bool Validate()
        {
            // Returns true without checking any field; the section results come from
            // ValidatePersonalDetails and ValidateContactDetails.
            return true;
        }

        /// <summary>
        /// Validates the Personal Details section to determine the current validation status.
        /// </summary>
        /// <returns>True or False is returned</returns>
        public bool ValidatePersonalDetails()
        {
            // Every field check runs into its own variable before the results are combined, so
            // each field is validated even when an earlier one has failed.
            var titleLines = ValidateTitleAction();
            var firstNameLines = ValidateFirstNameAction();
            var lastNameLines = ValidateLastNameAction();
            // An empty nickname counts as valid and its rules are not run.
            var nicknameLines = string.IsNullOrEmpty(this.Nickname.Value) || ValidateNicknameAction();
            var genderLines = ValidateGenderAction();
            var dateOfBirthLines = ValidateDateOfBirthAction();
            // Non-short-circuit & means the final citizenship check also runs when the earlier
            // results are false.
            return titleLines & firstNameLines &
                   lastNameLines & nicknameLines & genderLines & dateOfBirthLines &
                   (IsSaCitizen.Value ? ValidateIdNumberAction() : ValidateCountryAction());
        }

        /// <summary>
        /// Validates the Contact Details section to determine the current validation status.
        /// </summary>
        /// <returns>True or False is returned</returns>
        public bool ValidateContactDetails()
        {
            // All six checks run before being joined, so && here only combines stored results and
            // cannot skip a field's validation.
            var emailLines = ValidateEmailAddressAction();
            var emailCcLines = ValidateEmailAddressCcAction();
            var mobileCountryCodeLines = ValidateMobileCountryCodeAction();
            var mobileNumberLines = ValidateMobileNumberAction();
            var workCountryCodeLines = ValidateWorkCountryCodeAction();
            var workNumberLines = ValidateWorkNumberAction();

            var linesValid = emailLines
                             && emailCcLines
                             && mobileCountryCodeLines
                             && mobileNumberLines
                             && workCountryCodeLines
                             && workNumberLines;

            return linesValid;
        }

        /// <summary>
        /// Builds each wrapper with its placeholder, optional tap hint and a DelegateCommand bound
        /// to that field's Validate*Action; the command discards the bool result.
        /// </summary>
        private void setupProperties()
        {
            // Person Details
            Title = new ValidatableObject<Title>
            {
                Placeholder = "Title",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateTitleAction()),
                Instructions = "Tap to Update"
            };
            FirstName = new ValidatableObject<string>
            {
                Placeholder = "First Name",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateFirstNameAction()),
            };
            Nickname = new ValidatableObject<string>
            {
                Placeholder = "Nickname",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateNicknameAction()),
            };
            LastName = new ValidatableObject<string>
            {
                Placeholder = "Last Name",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateLastNameAction()),
            };
            Gender = new ValidatableObject<Gender>
            {
                Placeholder = "Gender",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateGenderAction()),
                Instructions = "Tap to Update"
            };
            DateOfBirth = new ValidatableObject<DateTime?>
            {
                Placeholder = "Date of Birth",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateDateOfBirthAction()),
                Instructions = "Tap to Update"
            };
            IdNumber = new ValidatableObject<string>
            {
                Placeholder = "ID Number",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateIdNumberAction()),
            };

            // Contact Details
            EmailAddress = new ValidatableObject<string>
            {
                Placeholder = "Email Address",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateEmailAddressAction()),
            };
            EmailAddressCc = new ValidatableObject<string>
            {
                Placeholder = "Email Address CC",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateEmailAddressCcAction()),
            };
            MobileCountry = new ValidatableObject<MasterCountry>
            {
                Placeholder = "Mobile Country Code",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateMobileCountryCodeAction()),
                Instructions = "Tap to Update"
        };
            MobileNumber = new ValidatableObject<string>
            {
                Placeholder = "Mobile Number",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateMobileNumberAction()),
            };
            WorkCountry = new ValidatableObject<MasterCountry>
            {
                Placeholder = "Work Country Code",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateWorkCountryCodeAction()),
                Instructions = "Tap to Update"
            };
            WorkNumber = new ValidatableObject<string>
            {
                Placeholder = "Work Number",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateWorkNumberAction()),
            };
            EmployeeNumber = new ValidatableObject<string>
            {
                Placeholder = "Employee Number",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateEmployeeNumberAction()),
            };
            IsSaCitizen = new ValidatableObject<bool>
            {
                Placeholder = "Is SA Citizen?",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateIsSaCitizenAction()),
            };
            SendSms = new ValidatableObject<bool>
            {
                Placeholder = "Send SMS?",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateSendSmsAction()),
            };
            Country = new ValidatableObject<MasterCountry>
            {
                Placeholder = "Country of Residence",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateCountryAction()),
            };
            // IsVerified gets neither a command nor any rules; it only carries the profile's
            // verified flag.
            IsVerified = new ValidatableObject<bool>
            {
                Placeholder = "Is Verified",
            };
            // Rules are added only after every wrapper above exists.
            AddValidations();
        }

        public bool ValidateTitleAction()
        {
            return Title.Validate();
        }

        public bool ValidateFirstNameAction()
        {
            return FirstName.Validate();
        }

        public bool ValidateNicknameAction()
        {
            // An empty nickname passes without running its rules.
            return string.IsNullOrEmpty(Nickname.Value) || Nickname.Validate();
        }

        public bool ValidateLastNameAction()
        {
            return LastName.Validate();
        }

        public bool ValidateGenderAction()
        {
            return Gender.Validate();
        }

        public bool ValidateDateOfBirthAction()
        {
            return DateOfBirth.Validate();
        }

        public bool ValidateIdNumberAction()
        {
            // Non-citizens pass without any ID number check.
            return IsSaCitizen.Value
                ? IdNumber.Validate()
                : true;
        }

        public bool ValidateEmailAddressAction()
        {
            return EmailAddress.Validate();
        }

        public bool ValidateEmailAddressCcAction()
        {
            // An empty CC passes without running the email rule.
            return string.IsNullOrEmpty(EmailAddressCc.Value) || EmailAddressCc.Validate();
        }

        public bool ValidateMobileCountryCodeAction()
        {
            return MobileCountry.Validate();
        }

        public bool ValidateMobileNumberAction()
        {
            return MobileNumber.Validate();
        }

        public bool ValidateWorkCountryCodeAction()
        {
            // Any non-null country passes without running its rule; since SetProfile always stores
            // a country or an empty one, the rule only runs when Value is null.
            return WorkCountry.Value != null || WorkCountry.Validate();
        }

        public bool ValidateWorkNumberAction()
        {
            // An empty work number passes without running its rules.
            return string.IsNullOrEmpty(WorkNumber.Value) || WorkNumber.Validate();
        }

        public bool ValidateEmployeeNumberAction()
        {
            return EmployeeNumber.Validate();
        }

        public bool ValidateIsSaCitizenAction()
        {
            // AddValidations adds no rules to IsSaCitizen or SendSms, so their Validate runs with
            // an empty rule list.
            return IsSaCitizen.Validate();
        }

        public bool ValidateSendSmsAction()
        {
            return SendSms.Validate();
        }

        public bool ValidateCountryAction()
        {
            // Mirror of ValidateIdNumberAction: citizens pass without a country check, and only
            // non-citizens must pick a country of residence.
            return IsSaCitizen.Value
                ? true
                : Country.Validate();
        }
    }
}
