/*
 * Wraps one bindable value of type TValue together with the rules that judge it and the outcome of
 * the last run. Callers add IValidationRule instances to Validations and call Validate, which runs
 * every rule on Value and publishes the failing messages through Errors, IsValid and HasErrors.
 * Every setter raises a change notification through RaisePropertyChanged, even when the new value
 * equals the old one, and the Value and IsValid setters also invoke their callbacks. Setting Value
 * does not run validation by itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation
{
    public class ValidatableObject<TValue> : ExtendedBindableObject, IValidity
    {
        #region Fields

        private bool _hasErrors = false;
        private List<string> _errors = new List<string>();
        private Action<bool> _onIsValidChangeEvent;

        private Action<IValidity> _onValueChangeEvent;
        private string _instructions = "";
        /// <summary>
        /// Before the first Validate call, the object reports itself valid with no errors.
        /// </summary>
        private bool _isValid = true;

        private string _placeholder = "";

        private System.Windows.Input.ICommand _validationCommand;

        private TValue _value = default(TValue);

        private Guid _contextId;
        private string _propertyName = "";

        #endregion

        #region Properties

        /// <summary>
        /// The list reference is fixed, so rules are added to it rather than replaced. It is left
        /// out of JSON serialization.
        /// </summary>
        [JsonIgnore]
        public List<IValidationRule> Validations { get; } = new List<IValidationRule>();

        /// <summary>
        /// Property containing all validation errors if any
        /// </summary>
        public List<string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        public TValue Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
                // The callback runs after the notification on every assignment and receives this
                // object, so a listener can validate it or read its state.
                OnValueChangeEvent?.Invoke(this);
            }
        }

        public string Placeholder
        {
            get { return _placeholder; }
            set
            {
                _placeholder = value;
                RaisePropertyChanged(() => Placeholder);
            }
        }

        public string Instructions
        {
            get { return _instructions; }
            set
            {
                _instructions = value;
                RaisePropertyChanged(() => Instructions);
            }
        }

        public Action<IValidity> OnValueChangeEvent
        {
            get => _onValueChangeEvent;
            set
            {
                _onValueChangeEvent = value;
                RaisePropertyChanged(() => OnValueChangeEvent);
            }
        }

        public Action<bool> OnIsValidChangeEvent
        {
            get => _onIsValidChangeEvent;
            set
            {
                _onIsValidChangeEvent = value;
                RaisePropertyChanged(() => OnIsValidChangeEvent);
            }
        }

        public System.Windows.Input.ICommand ValidationCommand
        {
            get => _validationCommand;
            set
            {
                _validationCommand = value;
                RaisePropertyChanged(() => ValidationCommand);
            }
        }

        public string PropertyName
        {
            get => _propertyName;
            set
            {
                _propertyName = value;
                RaisePropertyChanged(() => PropertyName);
            }
        }

        public Guid ContextId
        {
            get => _contextId;
            set
            {
                _contextId = value;
                RaisePropertyChanged(() => ContextId);
            }
        }

        public bool HasErrors
        {
            get { return _hasErrors; }
            set
            {
                _hasErrors = value;
                RaisePropertyChanged(() => HasErrors);
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
                // Validate always assigns IsValid, so this callback fires on every run and
                // listeners can receive the same true or false value repeatedly.
                OnIsValidChangeEvent?.Invoke(value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Run all validation rules against a value
        /// </summary>
        public bool Validate()
        {
            // The current list is emptied in place, so a caller still holding it sees it empty.
            // Errors must not be null at this point.
            Errors.Clear();

            // The query is lazy, so ToList below runs the rules. Every rule runs without stopping
            // at the first failure, and messages keep rule order, duplicates included. With no
            // rules, Errors is empty and the value counts as valid.
            var errors = Validations
                         .Where(v => !v.Check(Value))
                         .Select(v => v.ValidationMessage);

            Errors = errors.ToList();

            var isError = Errors.Any();

            // IsValid is set first, so an OnIsValidChangeEvent callback that reads HasErrors still
            // sees the previous value.
            IsValid = !isError;
            HasErrors = isError;

            return IsValid;
        }

        #endregion
    }
}
