/*
 * Represents one province for a picker with a name, an active flag, an id, a display value and an
 * icon. It implements IPickerValue and has no Group property. Strings start empty, Id starts at -1
 * and IsActive at false.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    public class MasterProvince : BindableBase, IPickerValue
    {
        private string _displayValue = "";
        private int _id = -1;
        private bool _isActive = false;
        private string _province = "";

        private string _icon = "";

        public string Province
        {
            get => _province;
            set => SetProperty(ref _province, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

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
    }
}
