/*
 * Keeps the first step of a new travel booking: the travellers, business unit and cost center
 * allocations, each in a ValidatableObject whose ValidationCommand reruns its own check. The
 * constructor builds the wrappers and their rules, SetNewBookingDetails fills them with starting
 * values, and Validate checks all three together.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking
{
    public class NewBookingContext : BaseModelContext
    {
        public ValidatableObject<ObservableCollection<Traveller>> Travellers;
        public ValidatableObject<BusinessUnit> BusinessUnit;
        public ValidatableObject<ObservableCollection<CostCenterAllocation>> CostCenters;
        
        /// <summary>
        /// setupProperties replaces the nulls, so the wrappers exist before SetNewBookingDetails or
        /// any check dereferences them.
        /// </summary>
        public NewBookingContext()
        {
            Travellers = null;
            BusinessUnit = null;
            CostCenters = null;
            setupProperties();
        }

        /// <summary>
        /// Resets the travellers to an empty list, so the traveller rule fails until someone is
        /// added. A non-null cost center becomes the single allocation with zero amount,
        /// percentage, cart id and item number, grouped by its name through PickerGroupHelper; with
        /// a null item the list stays empty and fails its rule.
        /// </summary>
        public void SetNewBookingDetails(BusinessUnit defaultBusinessUnit, CostCenter item)
        {
            Travellers.Value = new ObservableCollection<Traveller>();

            BusinessUnit.Value = defaultBusinessUnit;

            CostCenters.Value = new ObservableCollection<CostCenterAllocation>();
            if (item != null)
                CostCenters.Value.Add(new CostCenterAllocation
                {
                    Id = item.Id,
                    DisplayValue = item.DisplayValue,
                    Amount = 0,
                    Code = item.Code,
                    Name = item.Name,
                    Percentage = 0,
                    Note = item.Note,
                    CartId = 0,
                    ItemNumber = 0,
                    Group = PickerGroupHelper.GetGroupingValue(item.Name)
                });
        }

        public override bool Validate()
        {
            // All three checks run before the AND so each field shows its own message.
            var travellersValid = ValidateTravellersAction();
            var businessUnitValid = ValidateBusinessUnitAction();
            var costCentersValid = ValidateCostCentersAction();

            var valid = travellersValid && businessUnitValid && costCentersValid;
            return valid;
        }

        /// <summary>
        /// AddValidations comes last since it adds rules to the wrappers built just above.
        /// </summary>
        private void setupProperties()
        {
            Travellers = new ValidatableObject<ObservableCollection<Traveller>>
            {
                Placeholder = "Travellers",
                ValidationCommand = new DelegateCommand(() => ValidateTravellersAction())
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

                AddValidations();
        }

        /// <summary>
        /// Each call appends another set of rules to the same wrappers, so calling it again
        /// duplicates every check.
        /// </summary>
        public override void AddValidations()
        {
            Travellers.Validations.Add(new ListHasItemsRule { ValidationMessage = "Select at least 1 Traveller" });
            BusinessUnit.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select a Business Unit", PropertyToCheckName = "Id" });
            CostCenters.Validations.Add(new ListHasItemsRule { ValidationMessage = "Select at least 1 Cost Center" });
        }

        public bool ValidateTravellersAction()
        {
            return Travellers.Validate();
        }

        public bool ValidateBusinessUnitAction()
        {
            return BusinessUnit.Validate();
        }

        public bool ValidateCostCentersAction()
        {
            return CostCenters.Validate();
        }
        
    }
}
