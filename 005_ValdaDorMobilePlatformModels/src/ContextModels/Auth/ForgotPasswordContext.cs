/*
 * Holds a forgot-password form with one email field. The constructor creates the field with its
 * placeholder, instructions and validation command, then gives it an email-format rule. Validate
 * reports whether that field currently passes.
 */
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Prism.Commands;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Auth
{
	public sealed class ForgotPasswordContext : BaseModelContext
	{
		#region Properties

		public ValidatableObject<string> EmailAddress;

		#endregion

		#region Init

		public ForgotPasswordContext()
		{
			EmailAddress = null;
			setupProperties();
		}

		public override void AddValidations()
		{
			EmailAddress.Validations.Add(new EmailAddressRule { ValidationMessage = "A valid Email Address is required" });
		}

		public override bool Validate()
		{
			var isValidEmailAddress = ValidateEmailAddressAction();

			return isValidEmailAddress;
		}

		private void setupProperties()
		{
			EmailAddress = new ValidatableObject<string>
			{
				Placeholder = "Email Address",
				ValidationCommand = new DelegateCommand(() => ValidateEmailAddressAction()),
				Instructions = "Enter your email address"
			};

			// Must run after the field is created, because AddValidations dereferences
			// EmailAddress and would throw on the null that the constructor set first.
			AddValidations();
		}

		#endregion

		#region Actions

		public bool ValidateEmailAddressAction() => EmailAddress.Validate();

		#endregion
	}
}
