using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Category
{
    /// <summary>
    /// An expense category entry for a grouped picker. Code, Description and DisplayValue are
    /// separate strings, so changing one never updates another. Id starts at -1.
    /// </summary>
    public class ExpenseCategory : BindableBase, IGroupedPickerValue
    {
        private string _code = "";
        private string _description = "";
        private string _displayValue = "";
        private string _group = "";
        private int _id = -1;
        private string _icon = "";

        /// <summary>
        /// gets or sets the code.
        /// </summary>
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        /// <summary>
        /// gets or sets the description.
        /// </summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// gets or sets the id.
        /// </summary>
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// gets or sets the display value.
        /// </summary>
        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        /// <summary>
        /// gets or sets the Icon to be shown.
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
