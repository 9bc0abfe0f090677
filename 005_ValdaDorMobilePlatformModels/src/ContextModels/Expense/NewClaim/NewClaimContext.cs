/*
 * Keeps the editable fields of a new expense claim as validatable values, each with a placeholder,
 * a validation command and rules. The constructor builds these objects and registers their rules,
 * and SetNewClaimDetails then fills them from the logged-in user, a default business unit and an
 * optional cost center. Validate and each field's ValidationCommand both call the same
 * ValidateXAction methods, so one field can be checked alone or the whole form at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Expense.NewClaim
{
    public class NewClaimContext:BaseModelContext
    {
        /// <summary>
        /// Set only by SetNewClaimDetails and null until then.
        /// </summary>
        public CurrentLoggedInUser LoggedInUser;

        public ValidatableObject<string> Name;
        public ValidatableObject<BusinessUnit> BusinessUnit;
        public ValidatableObject<ObservableCollection<CostCenterAllocation>> CostCenters;
        public ValidatableObject<Locality?> Locality;

        /// <summary>
        /// The fields are nulled first and then replaced by setupProperties, so after construction
        /// all four validatable fields exist but hold no values until SetNewClaimDetails runs.
        /// </summary>
        public NewClaimContext()
        {
            LoggedInUser = null;
            Name = null;
            BusinessUnit = null;
            CostCenters = null;
            Locality = null;
            
            setupProperties();
        }

        /// <summary>
        /// Needs a non-null loggedInUser with a non-null User, since both are dereferenced.
        /// costCenter may be null, which leaves the allocation list empty so that
        /// ValidateCostCentersAction fails.
        /// </summary>
        public void SetNewClaimDetails(CurrentLoggedInUser loggedInUser, BusinessUnit defaultBusinessUnit,
            CostCenter costCenter)
        {
            LoggedInUser = loggedInUser;
            // The default name is the full name followed by the current local date, written as a
            // two-digit day, the full month name and the year.
            Name.Value = $"{loggedInUser.User.FullName} {DateTime.Now:dd MMMM yyy}";
            Locality.Value = Enums.Locality.Local;
            BusinessUnit.Value = defaultBusinessUnit;
            // A new collection is made on every call, so any earlier allocations are dropped.
            CostCenters.Value = new ObservableCollection<CostCenterAllocation>();
            // The single allocation starts with zero amount and zero percentage. Group is the
            // upper-cased first letter of the name, for example "finance" gives "F", or "." when
            // the name is null or empty.
            if (costCenter != null)
                CostCenters.Value.Add(new CostCenterAllocation
                {
                    Id = costCenter.Id,
                    DisplayValue = costCenter.DisplayValue,
                    Amount = 0,
                    Code = costCenter.Code,
                    Name = costCenter.Name,
                    Percentage = 0,
                    Note = costCenter.Note,
                    CartId = 0,
                    ItemNumber = 0,
                    Group = string.IsNullOrEmpty(costCenter.Name) ? "." : costCenter.Name.Substring(0,1).ToUpper(),
                });
        }

        /// <summary>
        /// All four results are stored before they are combined, so every check runs even after an
        /// earlier one fails, which a bare &amp;&amp; chain would skip.
        /// </summary>
        public override bool Validate()
        {
            var nameCheck = ValidateNameAction();
            var businessUnitCheck = ValidateBusinessUnitAction();
            var costCenterCheck = ValidateCostCentersAction();
            var localityCheck = ValidateLocalityAction();

            var isValid = nameCheck && businessUnitCheck && costCenterCheck && localityCheck;
            return isValid;
        }

        private void setupProperties()
        {
            Name = new ValidatableObject<string>
            {
                Placeholder = "Claim Name",
                ValidationCommand = new DelegateCommand(() => ValidateNameAction()),
            };

            BusinessUnit = new ValidatableObject<BusinessUnit>
            {
                Placeholder = "Business Unit",
                ValidationCommand = new DelegateCommand(() => ValidateBusinessUnitAction()),
                Instructions = "Tap to update"
            };

            CostCenters = new ValidatableObject<ObservableCollection<CostCenterAllocation>>
            {
                Placeholder = "Cost Centers",
                ValidationCommand = new DelegateCommand(() => ValidateCostCentersAction()),
                Instructions = "Tap to update"
            };

            Locality = new ValidatableObject<Locality?>
            {
                Placeholder = "Locality",
                ValidationCommand = new DelegateCommand(() => ValidateLocalityAction()),
            };
            
            // This runs last because AddValidations dereferences the four objects created above.
            AddValidations();
        }

        public override void AddValidations()
        {
            //Name Validation
            Name.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Enter a Claim Name" });

            //Business Unit Value
            BusinessUnit.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select a Business Unit", PropertyToCheckName = "Id" });

            //Cost Center Rules
            CostCenters.Validations.Add(new ListHasItemsRule { ValidationMessage = "Select at least 1 Cost Center" });

            //Locality Rule
            Locality.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Enter a Locality" });
        }

        /* Individual Field Validation methods go here.
         * Allows war field validation in the UI.
        */

        public bool ValidateNameAction()
        {
            return Name.Validate();
        }

        public bool ValidateBusinessUnitAction()
        {
            return BusinessUnit.Validate();
        }

        /// <summary>
        /// This checks the value directly instead of running the rule added in AddValidations, so
        /// any non-null Locality passes.
        /// </summary>
        public bool ValidateLocalityAction()
        {
            return Locality.Value != null;
        }

        /// <summary>
        /// This also checks the value directly: the list must exist and hold at least one
        /// allocation, whatever its amount or percentage.
        /// </summary>
        public bool ValidateCostCentersAction()
        {
            return CostCenters.Value != null && CostCenters.Value.Any();
        }
    }
}
