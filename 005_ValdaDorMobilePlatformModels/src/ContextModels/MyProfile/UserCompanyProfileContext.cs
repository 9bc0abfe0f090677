/*
 * Holds a user's editable company profile, including out-of-office delegation settings, as
 * ValidatableObject fields beside plain ids. The constructor builds the wrappers and their rules
 * through SetupProperties, and SetProfile fills them from a stored UserProfileCompany, resolving
 * business unit and cost center against optional lookup lists. Validate always checks the core
 * fields and checks the delegate user and dates only when DelegationOn is true. Each wrapper's
 * command runs just its own check, so a view can validate one field at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserCompanyProfileContext : BaseModelContext
    {
        /// <summary>
        /// Plain nullable ids copied from the profile in SetProfile; they carry no validation.
        /// </summary>
        public int? AlternateUserId;
        public int? BookerUserId;
        public ValidatableObject<BusinessUnit> BusinessUnit;
        public ValidatableObject<string> Company;
        public int CompanyId;
        public ValidatableObject<CostCenter> CostCenter;
        /// <summary>
        /// Wraps the UserBasicDetail passed to SetProfile; its rule inspects that object's Id.
        /// </summary>
        public ValidatableObject<UserBasicDetail> DelegateUserId;
        public ValidatableObject<DateTime?> DelegationEndDate;
        public ValidatableObject<bool> DelegationOn;
        public ValidatableObject<DateTime?> DelegationStartDate;
        public int? EmployeeGroupId;
        public ValidatableObject<string> EmployeeNumber;
        public bool IsActive;
        public ValidatableObject<string> JobTitle;
        /// <summary>
        /// Starts as an empty string rather than null and is replaced by the profile's value in
        /// SetProfile.
        /// </summary>
        public string TravelType;
        public int UserCompanyId;
        public int UserId;

        public UserCompanyProfileContext()
        {
            AlternateUserId = null;
            BookerUserId = null;
            BusinessUnit = null;
            Company = null;
            // CompanyId, UserCompanyId and UserId start at -1 until SetProfile copies the stored
            // values.
            CompanyId = -1;
            CostCenter = null;
            DelegateUserId = null;
            DelegationEndDate = null;
            DelegationOn = null;
            DelegationStartDate = null;
            EmployeeGroupId = null;
            EmployeeNumber = null;
            IsActive = false;
            JobTitle = null;
            TravelType = "";
            UserCompanyId = -1;
            UserId = -1;

            // Must run last: it creates the wrappers, replacing these nulls, and then adds their
            // rules.
            SetupProperties();
        }

        /// <summary>
        /// For a Valid Object, Call this Method Rather than the Base Value Assignment.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="businessUnits"></param>
        /// <param name="costCenters"></param>
        /// <param name="user"></param>
        public void SetProfile(UserProfileCompany profile, List<BusinessUnit> businessUnits,
            List<CostCenter> costCenters, UserBasicDetail user)
        {
            // profile must not be null. The user argument goes straight into DelegateUserId, so a
            // null user leaves that value null.
            UserCompanyId = profile.UserCompanyId;
            UserId = profile.UserId;
            CompanyId = profile.CompanyId;            
            IsActive = profile.IsActive;
            TravelType = profile.TravelType;
            BookerUserId = profile.BookerUserId;
            AlternateUserId = profile.AlternateUserId;
            DelegateUserId.Value = user;
            DelegationStartDate.Value = profile.DelegationStartDate;
            DelegationEndDate.Value = profile.DelegationEndDate;
            // A missing DelegationOn in the profile becomes false, so Validate then skips the
            // out-of-office checks.
            DelegationOn.Value = profile.DelegationOn.GetValueOrDefault();
            EmployeeGroupId = profile.EmployeeGroupId;
            // A null list leaves BusinessUnit.Value as it was; otherwise an unmatched BUnitId
            // falls back to an empty BusinessUnit, so the value is not null after the lookup. Cost
            // centers follow the same pattern with CostCenterId.
            if (businessUnits != null)
                BusinessUnit.Value = businessUnits.Where(x => x.Id.Equals(profile.BUnitId))
                    .Select(x => x).FirstOrDefault() ?? new BusinessUnit();
            if (costCenters != null)
                CostCenter.Value = costCenters.Where(x => x.Id.Equals(profile.CostCenterId))
                    .Select(x => x).FirstOrDefault() ?? new CostCenter();
            JobTitle.Value = profile.JobTitle;
            EmployeeNumber.Value = profile.EmployeeNumber;            
            Company.Value = profile.CompanyName;                            
        }

        /// <summary>
        /// Adds rules to all eight wrappers: BusinessUnit, CostCenter and DelegateUserId use
        /// IsPropertySetRule on Id, the two dates use IsDateTimeRule, and the rest use
        /// IsNotNullOrEmptyRule.
        /// </summary>
        public override void AddValidations()
        {
            BusinessUnit.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a Business Unit",
                PropertyToCheckName = "Id"
            });

            CostCenter.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a Cost Center",
                PropertyToCheckName = "Id"
            });


            JobTitle.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Enter your Job Title"
            });

            EmployeeNumber.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Enter your Employee Number"
            });

            Company.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Enter a Company Name"
            });

            DelegateUserId.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a User",
                PropertyToCheckName = "Id"
            });


            DelegationOn.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Out of Office"
            });

            DelegationStartDate.Validations.Add(new IsDateTimeRule
            {
                ValidationMessage = "Select a Start Date"
            });

            DelegationEndDate.Validations.Add(new IsDateTimeRule
            {
                ValidationMessage = "Select an End Date"
            });
        }

        /// <summary>
        /// The five core checks run separately before combining, so each one executes; the
        /// delegation checks join only when DelegationOn is true. Example: with DelegationOn false
        /// and all core fields passing, the result is true even if no delegate or dates are set.
        /// </summary>
        public override bool Validate()
        {
            var isValid1 = ValidateBusinessUnitAction();
            var isValid2 = ValidateCostCenterAction();
            var isValid4 = ValidateJobTitleAction();
            var isValid5 = ValidateEmployeeNumberAction();
            var isValid6 = ValidateCompanyAction();

            var isValid = isValid1 && isValid2 && isValid4 && isValid5 && isValid6;
            var isValid7 = true;
            if (DelegationOn.Value) isValid7 = ValidateOutOfOffice();
            return isValid && isValid7;
        }

        /// <summary>
        /// Returns true at once when delegation is off, so callers can use it without checking
        /// DelegationOn first; otherwise the delegate user, start date and end date are each
        /// checked and all three must pass.
        /// </summary>
        public bool ValidateOutOfOffice()
        {
            if (!DelegationOn.Value) return true;
            var isValid1 = ValidateDelegateUserIdAction();
            var isValid2 = ValidateDelegationStartDateAction();
            var isValid3 = ValidateDelegationEndDateAction();
            var isValid = isValid1 && isValid2 && isValid3;
            return isValid;
        }

        /// <summary>
        /// private protected makes it callable only from this class and subclasses in the same
        /// assembly. Each wrapper gets a placeholder and a command bound to its own check, and the
        /// picker-backed fields also carry Instructions.
        /// </summary>
        private protected void SetupProperties()
        {
            BusinessUnit = new ValidatableObject<BusinessUnit>
            {
                Placeholder = "Business Unit",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateBusinessUnitAction()),
                Instructions = "Tap to Update"
            };

            CostCenter = new ValidatableObject<CostCenter>
            {
                Placeholder = "Cost Center",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateCostCenterAction()),
                Instructions = "Tap to Update"
            };

            JobTitle = new ValidatableObject<string>
            {
                Placeholder = "Job Title",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateJobTitleAction())
            };

            EmployeeNumber = new ValidatableObject<string>
            {
                Placeholder = "Employee Number",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateEmployeeNumberAction())
            };

            Company = new ValidatableObject<string>
            {
                Placeholder = "Company",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateCompanyAction())
            };


            DelegateUserId = new ValidatableObject<UserBasicDetail>
            {
                Placeholder = "Delegated User",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateDelegateUserIdAction()),
                Instructions = "Tap to Update"
            };

            DelegationOn = new ValidatableObject<bool>
            {
                Placeholder = "Out of Office",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateDelegationOnAction()),
                Instructions = "Tap to Update"
            };

            DelegationStartDate = new ValidatableObject<DateTime?>
            {
                Placeholder = "Start Date",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateDelegationStartDateAction()),
                Instructions = "Tap to Update"
            };

            DelegationEndDate = new ValidatableObject<DateTime?>
            {
                Placeholder = "End Date",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateDelegationEndDateAction()),
                Instructions = "Tap to Update"
            };

            // Rules are added only after every wrapper exists.
            AddValidations();
        }

        /// <summary>
        /// Each Validate...Action forwards to its wrapper's Validate and returns the result, except
        /// the two below that short-circuit.
        /// </summary>
        public bool ValidateBusinessUnitAction()
        {
            return BusinessUnit.Validate();
        }


        public bool ValidateCostCenterAction()
        {
            return CostCenter.Validate();
        }


        public bool ValidateJobTitleAction()
        {
            // A null or empty job title returns true without calling Validate, so the
            // IsNotNullOrEmptyRule added for JobTitle only runs on a non-empty value.
            return string.IsNullOrEmpty(JobTitle.Value) || JobTitle.Validate();
        }


        public bool ValidateEmployeeNumberAction()
        {
            // Same short-circuit as JobTitle: a null or empty employee number returns true before
            // Validate runs.
            return string.IsNullOrEmpty(EmployeeNumber.Value) || EmployeeNumber.Validate();
        }

        public bool ValidateCompanyAction()
        {
            return Company.Validate();
        }


        public bool ValidateDelegateUserIdAction()
        {
            return DelegateUserId.Validate();
        }


        /// <summary>
        /// Reached only through DelegationOn's command; Validate and ValidateOutOfOffice do not
        /// call it.
        /// </summary>
        public bool ValidateDelegationOnAction()
        {
            return DelegationOn.Validate();
        }


        public bool ValidateDelegationStartDateAction()
        {
            return DelegationStartDate.Validate();
        }


        public bool ValidateDelegationEndDateAction()
        {
            return DelegationEndDate.Validate();
        }        
    }
}
