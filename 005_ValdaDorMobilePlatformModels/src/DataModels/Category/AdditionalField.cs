/*
 * Bindable description of one extra input field on an expense category: its id, code, placeholder,
 * visibility, required and editable flags, input type, display order, its text or date value and
 * an optional click command. It holds state only; nothing in it checks Value against IsRequired or
 * Type.
 */
using System;
using System.Windows.Input;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Category
{
    public class AdditionalField : BindableBase
    {
        #region Fields

        private ICommand _clickCommand = null;
        private string _code = "";
        /// <summary>
        /// DateValue is kept apart from Value and starts at DateTime.MinValue; the class never
        /// syncs the two.
        /// </summary>
        private DateTime _dateValue = default(DateTime);
        private int _fieldOrder = 0;
        /// <summary>
        /// Id starts at -1 rather than 0.
        /// </summary>
        private int _id = -1;
        private bool _isEditable = false;
        private bool _isRequired = false;
        private string _placeholder = "";
        private bool _showField = false;
        /// <summary>
        /// A new field is a text input until Type is set.
        /// </summary>
        private InputFieldType _type = InputFieldType.Text;
        private string _value = "";

        #endregion

        #region Properties

        /// <summary>
        /// gets or sets the id.
        /// </summary>
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// gets or sets the placeholder.
        /// </summary>
        public string Placeholder
        {
            get => _placeholder;
            set => SetProperty(ref _placeholder, value);
        }

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public bool ShowField
        {
            get => _showField;
            set => SetProperty(ref _showField, value);
        }
        public bool IsRequired
        {
            get => _isRequired;
            set => SetProperty(ref _isRequired, value);
        }


        public InputFieldType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        /// <summary>
        /// Computed from Type through a short cast; the Type setter raises no change for TypeId, so
        /// a binding on TypeId is not refreshed when Type changes.
        /// </summary>
        public int TypeId => (short)Type;

        public int FieldOrder
        {
            get => _fieldOrder;
            set => SetProperty(ref _fieldOrder, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public DateTime DateValue
        {
            get => _dateValue;
            set => SetProperty(ref _dateValue, value);
        }

        public ICommand ClickCommand
        {
            get => _clickCommand;
            set => SetProperty(ref _clickCommand, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        #endregion
    }
}
