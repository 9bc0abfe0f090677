/*
 * Holds a log-in-as form with a session GUID, a company GUID, a numeric company id and a company
 * name. The constructor builds each field with its placeholder, instructions and a command that
 * validates that field alone, then attaches one rule per field. Validate runs all four checks and
 * returns true only when every field passes.
 */
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using System;
using Prism.Commands;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Auth
{
	public sealed class LoginAsContext : BaseModelContext
	{
		#region Properties

		public ValidatableObject<string> SessionGuid;
		public ValidatableObject<int> CompanyId;
		public ValidatableObject<string> CompanyGuid;
		public ValidatableObject<string> CompanyName;

		#endregion

		#region Init

		public LoginAsContext()
		{
			SessionGuid = null;
			CompanyId = null;
			CompanyGuid = null;
			CompanyName = null;
			setupProperties();
		}

		public override void AddValidations()
		{
			SessionGuid.Validations.Add(new IsValidGuidRule { ValidationMessage = "A valid Session Guid is required" });
			CompanyId.Validations.Add(new IsNumericAndNotZeroRule { ValidationMessage = "A valid Company Id is required" });
			CompanyGuid.Validations.Add(new IsValidGuidRule { ValidationMessage = "A valid Company Guid is required" });
			CompanyName.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "A valid Company Name is required" });
		}

		public override bool Validate()
		{
			// Each result is stored before they are combined, so all four checks run and each
			// field gets its own errors; chaining them with && would stop at the first failure and
			// leave later fields unmarked.
			var isValidSessionGuid = ValidateSessionGuidAction();
			var isValidCompanyId = ValidateCompanyIdAction();
			var isValidCompanyGuid = ValidateCompanyGuidAction();
			var isValidCompanyName = ValidateCompanyNameAction();

			return isValidSessionGuid && isValidCompanyId && isValidCompanyGuid && isValidCompanyName;
		}

		private void setupProperties()
		{
			SessionGuid = new ValidatableObject<string>
			{
				Placeholder = "Session Guid",
				Instructions = "Enter your Session Guid",
				ValidationCommand = new DelegateCommand(() => ValidateSessionGuidAction())
			};

			CompanyId = new ValidatableObject<int>
			{
				Placeholder = "Company Id",
				Instructions = "Enter your Company Id",
				ValidationCommand = new DelegateCommand(() => ValidateCompanyIdAction())
			};

			CompanyGuid = new ValidatableObject<string>
			{
				Placeholder = "Company Guid",
				Instructions = "Enter your Company Guid",
				ValidationCommand = new DelegateCommand(() => ValidateCompanyGuidAction())
			};

			CompanyName = new ValidatableObject<string>
			{
				Placeholder = "Company Name",
				Instructions = "Enter your Company Name",
				ValidationCommand = new DelegateCommand(() => ValidateCompanyNameAction())
			};

			// Rules are attached only after all four fields exist, because AddValidations
			// dereferences each one.
			AddValidations();
		}

		#endregion

		#region Actions

		/// <summary>
		/// Each action checks one field against its rules and is also what that field's
		/// ValidationCommand runs, so single-field checks and whole-form checks share one path.
		/// </summary>
		public bool ValidateSessionGuidAction() => SessionGuid.Validate();
		public bool ValidateCompanyIdAction() => CompanyId.Validate();
		public bool ValidateCompanyGuidAction() => CompanyGuid.Validate();
		public bool ValidateCompanyNameAction() => CompanyName.Validate();

		#endregion
	}
}
