/*
 * Holds a new-password form with a confirmation field, checked against the PasswordRequirements in
 * Requirements. AddValidations builds the password rules from those requirements, so it must be
 * called again after Requirements is replaced for the new limits to apply. The confirmation rule
 * compares against the password's value at the moment the rule is built, which is why
 * ValidateConfirmPasswordAction rebuilds it on every check. OldPassword is carried but never
 * validated.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.Password;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Auth
{
	public class ResetPasswordContext : BaseModelContext
	{
		#region Properties

		public ValidatableObject<string> ConfirmPassword;

		public string OldPassword;
		public ValidatableObject<string> Password;
		public PasswordRequirements Requirements;

		#endregion

		#region Init

		public ResetPasswordContext()
		{
			ConfirmPassword = null;
			OldPassword = null;
			Password = null;
			Requirements = new PasswordRequirements();
			setupProperties();
		}

		public override void AddValidations()
		{
			Password.Validations.Clear();
			ConfirmPassword.Validations.Clear();

			// If Requirements is null, both lengths fall back to 0 and both length checks are
			// switched off.
			Password.Validations.Add(new PasswordLengthRule
			{
				ValidationMessage = "A password is required",
				MinimumLength = Requirements?.MinLength ?? 0,
				MaximumLength = Requirements?.MaxLength ?? 0,
				HasMinimum = Requirements?.ValidateMinLength ?? false,
				HasMaximum = Requirements?.ValidateMaxLength ?? false
			});

			if (Requirements?.EnforceComplexPassword ?? false)
			{
				Password.Validations.Add(new SpecialCharacterComplexityRule { ValidationMessage = "Password must contain at least 1 special character(s) e.g. !@#" });
				Password.Validations.Add(new UppercasePasswordRule { ValidationMessage = "Password must contain at least 1 upper case character(s) e.g. aBCd" });
				Password.Validations.Add(new ContainsANumberRule { ValidationMessage = "Password must contain at least 1 number(s) e.g. 123" });
			}

			// If the password has no value yet, no compare rule is added here;
			// ValidateConfirmPasswordAction adds one once it does.
			if (Password.Value != null)
				ConfirmPassword.Validations.Add(new ComparePasswordRule { Password = Password.Value, ValidationMessage = "Passwords do not match" });
		}

		public override bool Validate()
		{
			var isValidNewPassword = ValidatePasswordAction();
			var isValidConfirmPassword = ValidateConfirmPasswordAction();

			return isValidNewPassword && isValidConfirmPassword;
		}

		private void setupProperties()
		{
			Password = new ValidatableObject<string>
			{
				Placeholder = "Password",
				ValidationCommand = new DelegateCommand(() => ValidatePasswordAction()),
				Instructions = "Enter a password"
			};

			ConfirmPassword = new ValidatableObject<string>
			{
				Placeholder = "Confirm Password",
				ValidationCommand = new DelegateCommand(() => ValidateConfirmPasswordAction()),
				Instructions = "Confirm your passwords match"
			};

			AddValidations();
		}

		#endregion

		#region Actions

		public bool ValidateConfirmPasswordAction()
		{
			// Rebuilt each time so the comparison uses the password as it is now: after the
			// password changes from "abc" to "abd", a confirmation of "abd" is compared with
			// "abd", not the stale "abc".
			ConfirmPassword.Validations.Clear();
			if (Password.Value != null)
				ConfirmPassword.Validations.Add(new ComparePasswordRule { Password = Password.Value, ValidationMessage = "Passwords do not match" });

			return ConfirmPassword.Validate();
		}
		public bool ValidatePasswordAction() => Password.Validate();

		#endregion
	}
}
