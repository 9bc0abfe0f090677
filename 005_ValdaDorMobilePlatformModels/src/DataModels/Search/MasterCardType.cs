using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    /// <summary>
    /// Card type master data representation
    /// </summary>
    public class MasterCardType : BindableBase, IPickerValue
    {

        #region Public Methods.

        #region Public Instance Constructors.

        /// <summary>
        /// Constructor
        /// </summary>
        public MasterCardType()
        {
            
        }

        #endregion

        #endregion

        #region Public Properties.

        /// <summary>
        /// Value and DisplayValue are separate fields, and neither is filled from the other.
        /// </summary>
        private string _value = "";
        /// <summary>
        /// Gets the value
        /// </summary>
        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        /// <summary>
        /// Stays -1 until an id is assigned.
        /// </summary>
        private int _id = -1;
        /// <summary>
        /// Gets the id
        /// </summary>
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _displayValue = "";
        /// <summary>
        /// Gets the display value
        /// </summary>
        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }


        /// <summary>
        /// Starts empty; nothing here supplies a default icon.
        /// </summary>
        private string _icon = "";
        /// <summary>
        /// Gets or sets the type icon
        /// </summary>
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        #endregion
    }
}
