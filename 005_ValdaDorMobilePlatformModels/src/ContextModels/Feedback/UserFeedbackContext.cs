/*
 * Keeps a feedback rating and the reason for it as validatable values, next to an empty
 * FeedbackRequestDetail created with the context. The constructor builds both fields and registers
 * one rule on each. Validate and each field's ValidationCommand call the same per-field methods,
 * and the form is valid only when both pass.
 */
using Prism.Commands;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Feedback;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Feedback
{
    public class UserFeedbackContext:BaseModelContext
    {
        public FeedbackRequestDetail CurrentFeedbackRequest;

        public ValidatableObject<double> Rating;
        public ValidatableObject<string> Reason;

        /// <summary>
        /// Rating and Reason are nulled, then created by setupProperties, which also registers
        /// their rules.
        /// </summary>
        public UserFeedbackContext()
        {
            CurrentFeedbackRequest = new FeedbackRequestDetail();
            Rating = null;
            Reason = null;
            
            setupProperties();
        }

        public override void AddValidations()
        {
            //Rating values
            Rating.Validations.Add(new IsNumericAndNotZeroRule() { ValidationMessage = "Please provide a rating greater than 0" });
            Reason.Validations.Add(new IsNotNullOrEmptyRule() { ValidationMessage = "Please provide a reason for the rating given" });
        }

        /// <summary>
        /// Both checks are stored before they are combined, so the reason is still validated when
        /// the rating fails.
        /// </summary>
        public override bool Validate()
        {
            var ratingValidation = ValidateRatingAction();
            var reasonValidation = ValidateReasonAction();

            return ratingValidation && reasonValidation;
        }

        private void setupProperties()
        {
            Rating = new ValidatableObject<double>()
            {
                Placeholder = "Please select a rating:",
                ValidationCommand = new DelegateCommand(() => ValidateRatingAction()),
            };

            Reason = new ValidatableObject<string>()
            {
                Placeholder = "Please enter a reason for your rating:",
                ValidationCommand = new DelegateCommand(() => ValidateReasonAction()),
            };

            // This is the last step because AddValidations uses both objects created above.
            AddValidations();
        }

        public bool ValidateRatingAction()
        {
            return Rating.Validate();
        }

        public bool ValidateReasonAction()
        {
            return Reason.Validate();
        }
    }
}
