using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    /// <summary>
    /// Company type master data representation
    /// </summary>
    public class MasterCompanyType : BindableBase, IPickerValue
    {

        #region Public Methods.

        #region Public Instance Constructors.

        /// <summary>
        /// Constructor
        /// </summary>
        public MasterCompanyType()
        {
            
        }

        #endregion

        #endregion

        #region Public Properties.

        /// <summary>
        /// Value and DisplayValue are stored separately, so setting one leaves the other unchanged.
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
        /// Stays -1 until an id is assigned, not 0.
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
        /// Starts as an empty string, and no default icon is supplied here.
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
