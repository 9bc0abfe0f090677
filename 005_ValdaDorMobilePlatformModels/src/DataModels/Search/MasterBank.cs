using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    /// <summary>
    /// Bank master data representation
    /// </summary>
    public class MasterBank : BindableBase, IPickerValue
    {

        #region Public Methods.

        #region Public Instance Constructors.

        /// <summary>
        /// Constructor
        /// </summary>
        public MasterBank()
        {
            
        }

        #endregion

        #endregion

        #region Public Properties.

        /// <summary>
        /// Name, BranchCode, DisplayValue and Icon start as empty strings. DisplayValue is not
        /// built from Name or BranchCode, so it must be set on its own for any text to show where
        /// it is read.
        /// </summary>
        private string _name = "";
        /// <summary>
        /// Gets the bank name
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        private string _branchCode = "";
        /// <summary>
        /// Gets the branch code
        /// </summary>
        public string BranchCode
        {
            get => _branchCode;
            set => SetProperty(ref _branchCode, value);
        }

        /// <summary>
        /// Stays -1 until assigned, so 0 is not the unset marker.
        /// </summary>
        private int _id = -1;
        /// <summary>
        /// Gets the id number
        /// </summary>
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _displayValue = "";
        /// <summary>
        /// Gets a string value
        /// </summary>
        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        private string _icon = "";
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        #endregion
    }
}
