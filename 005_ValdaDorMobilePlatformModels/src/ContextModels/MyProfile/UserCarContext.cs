/*
 * Holds the editable state of one user car as four ValidatableObject<string> fields plus an id.
 * The constructor creates the wrappers, each with a placeholder and a Prism command bound to its
 * own check, and then registers a not-null-or-empty rule on each. SetCar copies a stored UserCar
 * into the wrappers, and Validate runs all four checks and reports whether every one passed.
 */
using System;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserCarContext : BaseModelContext
    {
        public int Id;
        public ValidatableObject<string> Make;
        public ValidatableObject<string> Model;
        public ValidatableObject<string> Colour;
        public ValidatableObject<string> RegistrationNumber;

        public UserCarContext()
        {
            // Id stays -1 until SetCar copies the stored id.
            Id = -1;
            Make = null;
            Model = null;
            Colour = null;
            RegistrationNumber = null;

            // Must run after the null assignments: it replaces them with the real wrappers and
            // then adds their rules.
            setupProperties();
        }

        /// <summary>
        /// For a Valid Object, Call this Method Rather than the Base Value Assignment.
        /// </summary>
        /// <param name="car"></param>
        public void SetCar(UserCar car)
        {
            // car must not be null. Values go into the wrappers' Value so their rules and commands
            // stay attached; the model's RegistrationNo feeds RegistrationNumber.
            Id = car.Id;
            Make.Value = car.Make;
            Model.Value = car.Model;
            Colour.Value = car.Colour;
            RegistrationNumber.Value = car.RegistrationNo;
        }

        public override void AddValidations()
        {
            Make.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Vehicle Make is required"
            });

            Model.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Vehicle Model is required"
            });

            Colour.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Vehicle Colour is required"
            });

            RegistrationNumber.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Vehicle Registration Number is required"
            });
        }

        /// <summary>
        /// All four checks run before combining, so a failed Make does not skip Model, Colour or
        /// RegistrationNumber.
        /// </summary>
        public override bool Validate()
        {
            var isValidMake = ValidateMakeAction();
            var isValidModel = ValidateModelAction();
            var isValidColour = ValidateColourAction();
            var isValidRegistrationNo = ValidateRegistrationNoAction();

            return isValidMake && isValidModel && isValidColour && isValidRegistrationNo;
        }

        private void setupProperties()
        {
            Make = new ValidatableObject<string>
            {
                Placeholder = "Make",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateMakeAction())
            };

            Model = new ValidatableObject<string>
            {
                Placeholder = "Model",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateModelAction())
            };

            Colour = new ValidatableObject<string>
            {
                Placeholder = "Colour",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateColourAction())
            };

            RegistrationNumber = new ValidatableObject<string>
            {
                Placeholder = "Registration Number",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateRegistrationNoAction())
            };            

            // Rules are added last, once every wrapper exists.
            AddValidations();
        }

        /// <summary>
        /// Each Validate...Action forwards to its wrapper's Validate, serving both that field's
        /// command and Validate above.
        /// </summary>
        public bool ValidateMakeAction()
        {
            return Make.Validate();
        }

        public bool ValidateModelAction()
        {
            return Model.Validate();
        }

        public bool ValidateColourAction()
        {
            return Colour.Validate();
        }

        public bool ValidateRegistrationNoAction()
        {
            return RegistrationNumber.Validate();
        }
    }
}
