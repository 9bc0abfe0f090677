/*
 * Holds the form state for submitting for approval: notes to the approver, an acceptance checkbox,
 * and lists of required and optional approval-flow selectors, each wrapped as a validatable
 * object. The constructor builds the notes and acceptance fields with their rules.
 * SetApprovalDetails then resets acceptance and the lists for a trip reference, and CreateFlowType
 * turns an active ApprovalFlow into a selector that callers add to the lists. Validate runs every
 * check and combines the results.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Approvals
{
    public class SubmitApprovalContext : BaseModelContext
    {
        /// <summary>
        /// Built in setupProperties with a not-null-or-empty rule; its command re-validates only
        /// this field.
        /// </summary>
        public ValidatableObject<string> NotesToApprover;
        /// <summary>
        /// Checkbox field with an IsCheckedRule, so validation fails until its value is checked.
        /// </summary>
        public ValidatableObject<bool> AcceptedSubmission;
        /// <summary>
        /// Callers fill this with selectors from CreateFlowType; SetApprovalDetails replaces both
        /// lists with new empty ones.
        /// </summary>
        public ObservableCollection<ApprovalFlowTypeValidatableObject> RequiredFlows;
        public ObservableCollection<ApprovalFlowTypeValidatableObject> OptionalFlows;
        public string TripReference;

        public SubmitApprovalContext()
        {
            // The fields start null and are then built by setupProperties, which must run before
            // SetApprovalDetails or any validation uses them.
            NotesToApprover       = null;
            AcceptedSubmission    = null;
            OptionalFlows         = new ObservableCollection<ApprovalFlowTypeValidatableObject>();
            RequiredFlows         = new ObservableCollection<ApprovalFlowTypeValidatableObject>();
            TripReference         = "";
            
            setupProperties();
        }

        public void SetApprovalDetails(string tripReference)
        {
            // Acceptance resets to false, so each new submission needs a fresh tick; the lists are
            // replaced rather than cleared, so anything still holding the old collections keeps
            // their items.
            TripReference      = tripReference;
            AcceptedSubmission.Value = false;
            RequiredFlows      = new ObservableCollection<ApprovalFlowTypeValidatableObject>();
            OptionalFlows      = new ObservableCollection<ApprovalFlowTypeValidatableObject>();
        }
        
        public override bool Validate()
        {
            // Every check runs before the results are combined, so each field gets its message
            // even when an earlier one fails.
            bool notesToApproverValidated      = ValidateNotesToApproverAction();
            bool requiredApprovalFlowsValidated = ValidateRequiredApprovalFlowsAction();
            bool optionalApprovalFlowsValidated = ValidateOptionalApprovalFlowsAction();
            bool acceptedSubmissionValidated   = ValidateAcceptedSubmissionAction();
    
            bool isValid = notesToApproverValidated && requiredApprovalFlowsValidated && optionalApprovalFlowsValidated && acceptedSubmissionValidated;
            
            return isValid;
        }

        public ApprovalFlowTypeValidatableObject CreateFlowType(ApprovalFlow field)
        {
            // Inactive flows return null; ValidateRequiredApprovalFlowsAction skips null entries,
            // so a null in RequiredFlows does not break validation.
            if (field.IsActive == false)
                return null;
            
            ApprovalFlowTypeValidatableObject flowField = new ApprovalFlowTypeValidatableObject
            {
                Placeholder                 = field.Name,
                Value                       = field,
                Instructions                 = "Tap to select an Approver"
            };

            // Non-mandatory flows are returned with no rule or validation command attached.
            if (!field.IsMandatory)
                return flowField;
                    
            // Mandatory flows check that the property named SelectedUser is set, so the selector
            // fails until an approver is picked.
            flowField.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select an Approver", PropertyToCheckName = "SelectedUser"});
            flowField.ValidationCommand = new DelegateCommand(() => ValidateApprovalFlowAction(flowField));

            return flowField;
        }
        
        private void setupProperties()
        {
            NotesToApprover         = new ValidatableObject<string> { Placeholder = "Notes to Approver", ValidationCommand = new DelegateCommand(() => ValidateNotesToApproverAction())  };
            AcceptedSubmission      = new ValidatableObject<bool>   { Placeholder = "I have capture all required details", ValidationCommand = new DelegateCommand(() => ValidateAcceptedSubmissionAction())  };

            AddValidations();
        }
        
        public override void AddValidations()
        {
            NotesToApprover.Validations.Add(new IsNotNullOrEmptyRule      { ValidationMessage = "Enter notes to approver" });
            AcceptedSubmission.Validations.Add(new IsCheckedRule          {  ValidationMessage = "Please accept before continuing"});
        }

        public bool ValidateNotesToApproverAction()
        {
            return NotesToApprover.Validate();
        }
        
        public bool ValidateAcceptedSubmissionAction()
        {
            return AcceptedSubmission.Validate();
        }
        
        public bool ValidateApprovalFlowAction(ApprovalFlowTypeValidatableObject field)
        {
            return field.Validate();
        }
        
        public bool ValidateRequiredApprovalFlowsAction()
        {
            bool isValid = true;

            foreach (ApprovalFlowTypeValidatableObject requiredApprovalFlow in RequiredFlows)
            {
                // Skips null entries, entries with no flow, and flows whose IsShowing is not
                // exactly true.
                if (requiredApprovalFlow?.Value?.IsShowing != true) 
                    continue;

                // Returns false at the first failing mandatory flow, so later flows are not
                // validated in that pass and show no message.
                if (requiredApprovalFlow.Value.IsMandatory && !requiredApprovalFlow.Validate())
                    return false;
            }

            return isValid;
        }
        
        public bool ValidateOptionalApprovalFlowsAction()
        {
            bool isValid = true;

            return isValid;
        }
    }
}
