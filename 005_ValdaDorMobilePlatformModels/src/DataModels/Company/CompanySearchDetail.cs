using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Company
{
    /// <summary>
    /// A company entry for a grouped picker. Each setter goes through SetProperty, which raises
    /// PropertyChanged only when the value really changes. Id and TypeId start at -1, and the
    /// strings start empty.
    /// </summary>
    public class CompanySearchDetail : BindableBase, IGroupedPickerValue
    {
        private string _displayValue = "";
        private string _group = "";
        private int _id = -1;
        private bool _isActive = false;
        private string _name = "";
        private int _typeId = -1;
        private string _typeName = "";
        private string _icon = "";

        /// <summary>
        /// gets or sets the name of the company
        /// </summary>
        /// <remarks>setter raises on propertychanged</remarks>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// gets or sets if the company is active.
        /// </summary>
        /// <remarks>setter raises on propertychanged</remarks>
        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        /// <summary>
        /// the company type Id
        /// </summary>
        public int TypeId
        {
            get => _typeId;
            set => SetProperty(ref _typeId, value);
        }

        /// <summary>
        /// TypeName is set apart from TypeId. Nothing here keeps the two in step.
        /// </summary>
        public string TypeName
        {
            get => _typeName;
            set => SetProperty(ref _typeName, value);
        }

        /// <summary>
        /// gets or sets the id field of the text/value picker.
        /// </summary>
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// gets or sets the display value of the text/value picker.
        /// </summary>
        public string DisplayValue
        {
            // DisplayValue is separate from Name, so setting Name never updates what the picker
            // shows.
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        /// <summary>
        /// gets or sets the FontIcon name.
        /// </summary>
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// Defaults to an empty string, not null.
        /// </summary>
        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }
    }
}
