/*
 * Holds the login form's email and password fields, plus app version, manufacturer, SSO and OTP
 * flags and an SSO logout URL that nothing here reads or checks. The constructor creates both
 * fields, each with its own validation command, then attaches an email-format rule and a non-empty
 * password rule; Validate checks both.
 */
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Auth
{
	public sealed class LoginContext : BaseModelContext
	{
		#region Properties

		public string AppVersion;
		public string Manufacturer;
		public ValidatableObject<string> EmailAddress;
		public ValidatableObject<string> Password;
		public bool IsSsoLogin = false;
		public bool IsOtpLogin;
		public string SsoLogoutUrl;

		#endregion

		#region Init

		public LoginContext()
		{
			AppVersion = "";
			Manufacturer = "";
			EmailAddress = null;
			Password = null;
			IsOtpLogin = false;
			SsoLogoutUrl = "";
			setupProperties();
		}

		public override void AddValidations()
		{
			EmailAddress.Validations.Add(new EmailAddressRule { ValidationMessage = "A valid Email Address is required" });
			Password.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "A Password is required" });
		}

		public override bool Validate()
		{
			// Both checks run before the results are combined, so a bad email does not hide the
			// error for a missing password.
			var isValidEmailAddress = ValidateEmailAddressAction();
			var isValidPassword = ValidatePasswordAction();

			return isValidEmailAddress && isValidPassword;
		}

		private void setupProperties()
		{
			EmailAddress = new ValidatableObject<string>
			{
				Placeholder = "Email Address",
				Instructions = "Enter your email address",
				ValidationCommand = new DelegateCommand(() => ValidateEmailAddressAction())
			};

			Password = new ValidatableObject<string>
			{
				Placeholder = "Password",
				Instructions = "Enter your password",
				ValidationCommand = new DelegateCommand(() => ValidatePasswordAction())
			};

			// Called last because the rules are added to the fields created just above.
			AddValidations();
		}

		#endregion

		#region Actions

		public bool ValidateEmailAddressAction() => EmailAddress.Validate();

		public bool ValidatePasswordAction() => Password.Validate();

		#endregion
	}
}
