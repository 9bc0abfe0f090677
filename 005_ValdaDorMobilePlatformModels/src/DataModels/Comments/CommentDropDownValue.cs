/*
 * One option of a comment drop-down for a picker: an id, display text and icon for the picker,
 * plus a code, value, comment type, whether a text box goes with the option and a sector type.
 * TypeId mirrors Type the same way as in Comment.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Comments;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Comments
{
    public class CommentDropDownValue : BindableBase, IPickerValue
    {
        private string _code = "";
        private string _value = "";
        /// <summary>
        /// Id starts at 0, not -1, and SectorType at the enum's zero value.
        /// </summary>
        private int _id;
        private string _displayValue = "";
        private string _icon = "";
        private CommentType _type;
        private bool _showTextBox;

        private SectorType _sectorType;
        /// <summary>
        /// gets or sets the id of the item.
        /// </summary>
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// gets or sets the display value. What the user is shown in the picker.
        /// </summary>
        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }


        /// <summary>
        /// gets or sets the icon used for this option.
        /// </summary>
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }


        /// <summary>
        /// Read-only, derived from Type with a byte cast.
        /// </summary>
        public int TypeId => (byte)Type;
        public CommentType Type
        {
            get => _type;
            set
            {
                // TypeId is announced only when the Type value actually changes, so bindings on
                // TypeId stay current.
                if (SetProperty(ref _type, value))
                {
                    RaisePropertyChanged(nameof(TypeId));
                }
            }
        }

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        /// <summary>
        /// Only a flag for the view; nothing in this class shows or reads a text box.
        /// </summary>
        public bool ShowTextBox
        {
            get => _showTextBox;
            set => SetProperty(ref _showTextBox, value);
        }

        public SectorType SectorType
        {
            get => _sectorType;
            set => SetProperty(ref _sectorType, value);
        }
    }
}
