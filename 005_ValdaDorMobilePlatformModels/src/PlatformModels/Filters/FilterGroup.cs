using System.Collections.ObjectModel;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Filters
{
    /// <summary>
    /// A titled set of filter choices. A sort group has one SelectedFilterOption; the other groups
    /// collect any number of SelectedFilterOptions. Both collections start empty.
    /// </summary>
    public class FilterGroup : BindableBase
    {
        private string _title = "";
        private bool _isVisible;
        private ObservableCollection<FilterOption> _filterOptions = new ObservableCollection<FilterOption>();
        private FilterOption _selectedFilterOption;
        private ObservableCollection<FilterOption> _selectedFilterOptions = new ObservableCollection<FilterOption>();

        public string Title { get => _title; set => SetProperty(ref _title, value); }

        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }

        public ObservableCollection<FilterOption> FilterOptions { get => _filterOptions; set => SetProperty(ref _filterOptions, value); }

        public FilterOption SelectedFilterOption { get => _selectedFilterOption; set => SetProperty(ref _selectedFilterOption, value); }

        public ObservableCollection<FilterOption> SelectedFilterOptions { get => _selectedFilterOptions; set => SetProperty(ref _selectedFilterOptions, value); }
    }
}
