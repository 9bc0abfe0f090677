using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Shared
{
    /// <summary>
    /// Class to hold User <see cref="CostCenter"/> details.
    /// </summary>
    public class CostCenter : BindableBase, IGroupedPickerValue
    {
        /// <summary>
        /// Name, Code, Note, DisplayValue, Icon and Group all start as empty strings. None is
        /// derived from another, so each must be set.
        /// </summary>
        private string _name = "";
        /// <summary>
        /// The name of the  <see cref="CostCenter"/>
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name ,value);
        }

        private string _code = "";
        /// <summary>
        /// The code of the <see cref="CostCenter"/>
        /// </summary>
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        private string _note = "";
        /// <summary>
        /// The Note of the <see cref="CostCenter"/>
        /// </summary>
        public string Note
        {
            get => _note;
            set => SetProperty(ref _note, value);
        }

        /// <summary>
        /// Stays -1 until an id is assigned; 0 is not the unset marker.
        /// </summary>
        private int _id = -1;
        /// <summary>
        /// The <see cref="CostCenter"/> Id
        /// </summary>
        public int Id {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// Stored as given, not composed from Code or Name.
        /// </summary>
        private string _displayValue = "";
        /// <summary>
        /// The string to display at a <see cref="CostCenter"/>
        /// </summary>
        public string DisplayValue {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        private string _icon = "";
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        private string _group = "";
        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }
    }
}
