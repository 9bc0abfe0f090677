using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Filters
{
    /// <summary>
    /// The filters of one flight search segment: sort order, stops, bags and airlines.
    /// IsFiltered tells whether the last filtering removed any ticket option.
    /// </summary>
    public class GroupedAirFilters : BindableBase
    {
        private FilterGroup _sortFilterGroup = new FilterGroup();
        private FilterGroup _stopsFilterGroup = new FilterGroup();
        private FilterGroup _bagsFilterGroup = new FilterGroup();
        private FilterGroup _vendorFilterGroup = new FilterGroup();
        private bool _isFiltered;

        public FilterGroup SortFilterGroup { get => _sortFilterGroup; set => SetProperty(ref _sortFilterGroup, value); }

        public FilterGroup StopsFilterGroup { get => _stopsFilterGroup; set => SetProperty(ref _stopsFilterGroup, value); }

        public FilterGroup BagsFilterGroup { get => _bagsFilterGroup; set => SetProperty(ref _bagsFilterGroup, value); }

        public FilterGroup VendorFilterGroup { get => _vendorFilterGroup; set => SetProperty(ref _vendorFilterGroup, value); }

        public bool IsFiltered { get => _isFiltered; set => SetProperty(ref _isFiltered, value); }
    }
}
