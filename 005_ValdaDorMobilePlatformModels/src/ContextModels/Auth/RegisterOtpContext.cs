/*
 * Holds a registration form that accepts either an email address or a dialing code plus mobile
 * number, along with a separate one-time-password field. The constructor builds the four fields
 * and attaches their rules. Validate accepts the form when either contact route passes, records in
 * IsMobileOtp which route was chosen, and clears the errors of the route that isn't needed. The
 * OTP is checked only through ValidateOtp, never by Validate.
 */
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Auth
{
	public class RegisterOtpContext : BaseModelContext
	{
		#region Properties

		public ValidatableObject<string> EmailAddress;
		public bool IsMobileOtp;
		public ValidatableObject<MasterCountry> MobileCountry;
		public ValidatableObject<string> MobileNumber;
		public ValidatableObject<string> OneTimePassword;
		public string ResponseEmailAddress;

		#endregion

		#region Init

		public RegisterOtpContext()
		{
			EmailAddress = null;
			MobileCountry = null;
			MobileNumber = null;
			OneTimePassword = null;
			ResponseEmailAddress = "";
			setupProperties();
		}

		public override void AddValidations()
		{
			// Clearing first keeps repeat calls from stacking duplicate rules on these three
			// fields.
			EmailAddress.Validations.Clear();
			MobileCountry.Validations.Clear();
			OneTimePassword.Validations.Clear();

			EmailAddress.Validations.Add(new EmailAddressRule { ValidationMessage = "A valid Email Address is required" });
			MobileCountry.Validations.Add(new IsPropertySetRule { ValidationMessage = "Please select a dialing code", PropertyToCheckName = "Code" });
			MobileNumber.Validations.Add(new NumericRule { ValidationMessage = "Please only enter digits" });
			// Bounds the number to between 10 and 16 characters; its failure message is the same
			// digits-only text as the numeric rule's.
			MobileNumber.Validations.Add(new StringLengthRule { ValidationMessage = "Please only enter digits", HasMinimum = true, HasMaximum = true, MinimumLength = 10, MaximumLength = 16, ValueName = "Mobile Number" });
			OneTimePassword.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Please enter the OTP you received" });
		}

		public override bool Validate()
		{
			var isValidEmailAddress = ValidateEmailAddressAction();
			var isMobileNumber = ValidateMobileNumber();

			// Mobile is chosen only when the email fails: with both valid, IsMobileOtp stays false
			// and the email route wins; with both invalid it is false and the method returns
			// false.
			IsMobileOtp = !isValidEmailAddress && isMobileNumber;

			// A valid email makes the mobile fields irrelevant, so their errors are wiped and they
			// are marked valid to hide stale messages.
			if (isValidEmailAddress)
			{
				MobileCountry.Errors.Clear();
				MobileNumber.Errors.Clear();

				MobileCountry.IsValid = true;
				MobileNumber.IsValid = true;
			}

			if (isMobileNumber)
			{
				EmailAddress.Errors.Clear();
				EmailAddress.IsValid = true;
			}

			return isValidEmailAddress || isMobileNumber;
		}

		/// <summary>
		/// Runs both the dialing-code check and the number check without short-circuiting, so each
		/// field shows its own error.
		/// </summary>
		public bool ValidateMobileNumber()
		{
			var isValidCountryCode = ValidateCountryCodeAction();
			var isValidMobileNumber = ValidateMobileNumberAction();

			return isValidCountryCode && isValidMobileNumber;
		}

		public bool ValidateOtp()
		{
			return ValidateOneTimePasswordAction();
		}

		private void setupProperties()
		{
			EmailAddress = new ValidatableObject<string>
			{
				Placeholder = "Email Address",
				ValidationCommand = new DelegateCommand(() => ValidateEmailAddressAction()),
				Instructions = "Enter your email address"
			};

			MobileCountry = new ValidatableObject<MasterCountry>
			{
				Placeholder = "Code",
				ValidationCommand = new DelegateCommand(() => ValidateCountryCodeAction()),
				Instructions = "Tap to update"
			};

			MobileNumber = new ValidatableObject<string>
			{
				Placeholder = "Number",
				ValidationCommand = new DelegateCommand(() => ValidateMobileNumberAction()),
				Instructions = "Eg. 0831234567"
			};

			OneTimePassword = new ValidatableObject<string>
			{
				Placeholder = "One-Time Password",
				ValidationCommand = new DelegateCommand(() => ValidateOneTimePasswordAction()),
				Instructions = "Enter the One-Time Password"
			};

			AddValidations();
		}

		#endregion

		#region Actions

		public bool ValidateEmailAddressAction() => EmailAddress.Validate();

		public bool ValidateCountryCodeAction() => MobileCountry.Validate();

		public bool ValidateMobileNumberAction() => MobileNumber.Validate();

		public bool ValidateOneTimePasswordAction() => OneTimePassword.Validate();

		#endregion
	}
}
