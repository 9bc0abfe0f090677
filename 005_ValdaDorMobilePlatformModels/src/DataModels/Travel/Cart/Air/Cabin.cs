/*
 * Describes a cabin by id, description, display value and icon. It implements IPickerValue, so it
 * can be passed wherever that interface is expected. Every setter raises PropertyChanged through
 * SetProperty only when the value changes.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class Cabin : BindableBase, IPickerValue
    {

        #region Private Members

        /// <summary>
        /// Id starts at -1 and the three strings start empty, so a fresh Cabin has no display text
        /// until values are assigned.
        /// </summary>
        private int _id = -1;
        private string _description = "";
        private string _displayValue = "";
        private string _icon = "";

        #endregion

        #region Public Accessors

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        #endregion
    }
}
