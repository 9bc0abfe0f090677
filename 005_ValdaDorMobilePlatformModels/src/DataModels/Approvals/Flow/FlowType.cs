/*
 * A bindable picker entry for a flow type, holding an Id that starts at -1, a display text, a
 * value string and an icon. Each string starts empty rather than null, and each setter raises
 * change notification through SetProperty.
 */
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow
{
    public class FlowType : BindableBase, IPickerValue
    {
        private string _displayValue ="";
        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        private int _id =-1;
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _value ="";
        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        private string _icon ="";
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }
    }
}
