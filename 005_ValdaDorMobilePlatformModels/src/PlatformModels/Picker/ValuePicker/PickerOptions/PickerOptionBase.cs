/*
 * Base options for every value picker options type here: the item type, whether several values can
 * be picked, and optional filter and default lists of IPickerValue. Each setter raises
 * PropertyChanged through Prism's SetProperty, and ItemType starts as Unknown.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class PickerOptionBase : BindableBase
    {
        private bool _isMultiSelect = false;
        private ValuePickerItemType _itemType = ValuePickerItemType.Unknown;
        /// <summary>
        /// Both lists start null rather than empty, so readers must null-check them; setting
        /// UseDefaultList to true does not create DefaultList.
        /// </summary>
        private ObservableCollection<IPickerValue> _defaultList = null;
        private ObservableCollection<IPickerValue> _filterList = null;

        private bool _useDefaultList = false;

        public ValuePickerItemType ItemType { get => _itemType; set => SetProperty(ref _itemType, value); }
        public bool IsMultiSelect { get => _isMultiSelect; set => SetProperty(ref _isMultiSelect, value); }
        public ObservableCollection<IPickerValue> FilterList { get => _filterList; set => SetProperty(ref _filterList, value); }
        public bool UseDefaultList { get => _useDefaultList; set => SetProperty(ref _useDefaultList, value); }
        public ObservableCollection<IPickerValue> DefaultList { get => _defaultList; set => SetProperty(ref _defaultList, value); }
    }
}
