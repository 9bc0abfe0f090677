/*
 * Shows the air ticket options for one search segment a page at a time, and lets the user filter,
 * reset, load more, pull in newly arrived results and pick one. When the view is created it reads
 * the search option from the navigation parameters, or shows an alert and goes back if it is
 * missing. While the search is still running it subscribes to MessagingCenter messages, then loads
 * the segment's filters, sets the default sort and fills the first page. Filtering, paging and
 * counts all go through BookingManager.Current, keyed by the option's SegmentGuid, while this
 * class keeps only the page index and the bound collection. New-result messages only update a
 * counter and the button text; the list is rebuilt when the user taps the load-new command.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using FilterTypes = ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.FilterTypes;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Filters;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.Observers;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air
{
    public class TicketOptionSelectionViewModel : ViewModels.Travel.Booking.Base.BookingBaseViewModel
    {
        /// <summary>
        /// Zero-based index of the last page shown. Filter updates, resets and load-new set it back
        /// to 0, and only a load-more call that returns items moves it forward. After page 0 and
        /// two successful load-more calls it is 2, so the next request asks for page 3.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Passed unchanged to the fare selection page in the navigation parameters.
        /// </summary>
        private bool _reselectTicketOption;

        /// <summary>
        /// Running total of new options reported for this segment since the last load-new. For
        /// example, messages carrying 5 and then 3 make it 8.
        /// </summary>
        private int _totalNewTicketOptions;

        private ObservableCollection<TicketOption> _filteredAvailableFlights;

        private double _filterOptionsHeight;

        private string _filteredResultText;

        private bool _isModifyingFilters;

        /// <summary>
        /// Set only by the search-completed message; there is no getter, so nothing in this class
        /// reads it.
        /// </summary>
        private bool _allTicketsRetrieved;

        private ITravelSearchOption _airTicketSearchOption;
        private GroupedAirFilters _groupedAirFilters;

        private bool _isLoadingMoreItems;

        private bool _showLoadNewButton;

        private string _loadNewButtonText;

        public TicketOptionSelectionViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService, pageDialogService)
        {
            _loadNewButtonText = "";
            SelectTicketOptionClickCommand = new DelegateCommand<TicketOption>(selectTicketOptionAction);
            UpdateFiltersClickCommand = new DelegateCommand(updateFiltersAction);
            ResetFiltersClickCommand = new DelegateCommand(resetFiltersAction);
            // Load-more is enabled only when a search option is set and BookingManager reports
            // more pages for its segment.
            LoadMoreTicketOptionsClickCommand = new DelegateCommand(loadMoreTicketOptionsAction, () => AirTicketSearchOption != null && BookingManager.Current.CanLoadMoreTicketOptions(AirTicketSearchOption.SegmentGuid));
            LoadNewTicketOptionsClickCommand = new DelegateCommand(loadNewTicketOptionsAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private async Task viewSetup()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            SetPageTitle("Pick a Flight");

            // Writes straight into the field, which keeps its default of false when the parameter
            // is absent.
            NavigationParameters.TryGetValue("ReselectTicketOption", out _reselectTicketOption);

            // Nothing can be listed without a search option, so the user is told and sent back,
            // and the return skips the subscriptions and filter setup.
            if (!NavigationParameters.TryGetValue("SelectedTicketSearchOption", out ITravelSearchOption ticket))
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                                                          LocalizationHelper.Localize(LocalizationKey.TicketOptionUnavailable),
                                                          LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Unable To Select Ticket Search Option");
                await NavigationService.GoBackAsync();
                return;
            }

            // Subscriptions are made only while the search is still running, because a finished
            // search sends no further results.
            if (!ticket.IsSearchComplete)
            {
                MessagingCenter.Subscribe<AirAvailabilityResultHandler>(this, "AirAvail_Completed", handler =>
                {
                    AllTicketsRetrieved = true;
                });

                // The payload pairs a segment guid with the number of flights that just arrived
                // for it.
                MessagingCenter.Subscribe<AirAvailabilityResultHandler, Tuple<Guid, int>>(this, "AirAvail_NewFlights", OnMoreFlightsAvailable);
            }

            // Set before setupFilterOptions, which needs the segment guid. OnMoreFlightsAvailable
            // does nothing while this is still null.
            AirTicketSearchOption = ticket;

            await setupFilterOptions();

            // The filter panel takes 55% of the main page height.
            FilterOptionsHeight = Application.Current.MainPage.Height * 0.55;
        }

        private Task setupFilterOptions()
        {
            if (AirTicketSearchOption != null)
            {
                // Filters are stored per segment. If none come back, the default sort is skipped,
                // and updateFiltersAction only closes the filter panel.
                GroupedAirFilters = BookingManager.Current.GetAirFilters(AirTicketSearchOption.SegmentGuid);
            }

            if (GroupedAirFilters != null)
            {
                // Sorting starts on Cheapest. If that type is not offered, an empty FilterOption
                // is selected so the selection is not null.
                GroupedAirFilters.SortFilterGroup.SelectedFilterOption = GroupedAirFilters.SortFilterGroup.FilterOptions.FirstOrDefault(x => x.Type == FilterTypes.AirGeneralFilterType.Cheapest) ?? new FilterOption();
            }

            updateFiltersAction();

            IsModifyingFilters = false;

            return Task.CompletedTask;
        }

        public ObservableCollection<TicketOption> FilteredAvailableFlights
        {
            // Created on first read, so bindings and Add calls never get null from the getter.
            get => _filteredAvailableFlights ?? (_filteredAvailableFlights = new ObservableCollection<TicketOption>());
            set => SetProperty(ref _filteredAvailableFlights, value);
        }

        public double FilterOptionsHeight
        {
            get => _filterOptionsHeight;
            set => SetProperty(ref _filterOptionsHeight, value);
        }

        public string FilteredResultText
        {
            get => _filteredResultText;
            set => SetProperty(ref _filteredResultText, value);
        }

        public bool IsModifyingFilters
        {
            get => _isModifyingFilters;
            set => SetProperty(ref _isModifyingFilters, value);
        }

        private bool AllTicketsRetrieved
        {
            set => SetProperty(ref _allTicketsRetrieved, value);
        }

        public ITravelSearchOption AirTicketSearchOption
        {
            get => _airTicketSearchOption;
            private set => SetProperty(ref _airTicketSearchOption, value);
        }

        public GroupedAirFilters GroupedAirFilters
        {
            get => _groupedAirFilters;
            private set => SetProperty(ref _groupedAirFilters, value);
        }

        public bool IsLoadingMoreItems
        {
            get => _isLoadingMoreItems;
            set => SetProperty(ref _isLoadingMoreItems, value);
        }

        public bool ShowLoadNewButton
        {
            get => _showLoadNewButton;
            set => SetProperty(ref _showLoadNewButton, value);
        }

        public string LoadNewButtonText
        {
            get => _loadNewButtonText;
            set => SetProperty(ref _loadNewButtonText, value);
        }

        public DelegateCommand<TicketOption> SelectTicketOptionClickCommand { get; }
        public DelegateCommand UpdateFiltersClickCommand { get; }
        public DelegateCommand ResetFiltersClickCommand { get; }
        public DelegateCommand LoadMoreTicketOptionsClickCommand { get; }
        public DelegateCommand LoadNewTicketOptionsClickCommand { get; }

        private void loadMoreTicketOptionsAction()
        {
            IsLoadingMoreItems = true;

            if (AirTicketSearchOption != null)
            {
                // Asks for the page after the current one. If it comes back empty, _currentPage
                // does not change, so the next attempt asks for the same page again.
                var options = BookingManager.Current.GetTicketOptions(AirTicketSearchOption.SegmentGuid, _currentPage + 1);

                if (options.Count > 0)
                {
                    foreach (var option in options)
                    {
                        // Appends to the bound collection instead of replacing it, so pages
                        // already shown stay in the list.
                        FilteredAvailableFlights?.Add(option);
                    }

                    _currentPage++;
                }
            }

            IsLoadingMoreItems = false;
        }

        private void loadNewTicketOptionsAction()
        {
            if (AirTicketSearchOption == null)
                return;

            // Clears the new-results state before the list is rebuilt from page 0.
            ShowLoadNewButton = false;
            _totalNewTicketOptions = 0;
            LoadNewButtonText = "";
            _currentPage = 0;

            FilteredAvailableFlights = new ObservableCollection<TicketOption>(BookingManager.Current.GetTicketOptions(AirTicketSearchOption.SegmentGuid, _currentPage));
        }

        private async void selectTicketOptionAction(TicketOption ticket)
        {
            // A null ticket, or one without fares, cannot go on to fare selection, so the user
            // sees an alert and stays on this page with content shown.
            if (ticket?.Fares == null || ticket.Fares.Count == 0)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.NoFaresAvailable), LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // The fare page receives the same search option and reselect flag that this page was
            // given, along with the chosen ticket.
            NavigationParameters navigationParams = new NavigationParameters
            {
                { "SelectedTicket", ticket },
                { "SelectedTicketSearchOption", AirTicketSearchOption },
                { "ReselectTicketOption", _reselectTicketOption }
            };

            LoggingManager.Current.AddActionBreadcrumb("Fare Selection");

            await NavigationHandler.NavigateToPageAsync(NavigationService, "FareSelectionPage", navigationParams);
        }

        private void updateFiltersAction()
        {
            // Any filter change restarts paging at page 0.
            _currentPage = 0;
            if (AirTicketSearchOption != null && GroupedAirFilters != null)
            {
                // BookingManager stores the filtered set, and the next call reads page 0 of that
                // filtered set.
                BookingManager.Current.FilterTicketOptions(AirTicketSearchOption.SegmentGuid, GroupedAirFilters);

                var tickets = BookingManager.Current.GetTicketOptions(AirTicketSearchOption.SegmentGuid, _currentPage);

                // Picks the header text: no results shows NoContent, an unfiltered set shows
                // "Filter", and an active filter shows the filtered count. For example, 12 matches
                // gives "Filtered (12 Flights) ", with a trailing space.
                if (!tickets.Any())
                {
                    FilteredResultText = "Filter (No Results)";
                    ChangeContentStatus(LoadingStatus.NoContent);
                }
                else if (!GroupedAirFilters.IsFiltered)
                {
                    FilteredResultText = "Filter";
                    ChangeContentStatus(LoadingStatus.ShowContent);
                }
                else
                {
                    FilteredResultText = $@"Filtered ({BookingManager.Current.GetFilteredTicketOptionsCount(AirTicketSearchOption.SegmentGuid)} Flights) ";
                    ChangeContentStatus(LoadingStatus.ShowContent);
                }

                // Replaces the whole collection, so earlier pages loaded by load-more are dropped.
                FilteredAvailableFlights = new ObservableCollection<TicketOption>(tickets);
            }

            // Closes the filter panel even when no search option or filters are available.
            IsModifyingFilters = false;
        }

        private void resetFiltersAction()
        {
            _currentPage = 0;
            // Resets the stored filters for the segment, then updateFiltersAction reapplies them
            // and reloads page 0.
            if (AirTicketSearchOption != null)
                BookingManager.Current.ResetAirFilters(AirTicketSearchOption.SegmentGuid);

            updateFiltersAction();

            IsModifyingFilters = false;
        }

        private void OnMoreFlightsAvailable(AirAvailabilityResultHandler handler, Tuple<Guid, int> newOptions)
        {
            if (AirTicketSearchOption == null)
                return;

            BookingManager.Current.GetTicketOptions(AirTicketSearchOption.SegmentGuid);

            // Updates the result total on the shared search option object from BookingManager's
            // current count.
            AirTicketSearchOption.TotalSearchResults = BookingManager.Current.GetTicketOptionsCount(AirTicketSearchOption.SegmentGuid);

            // The button appears for a message about any segment, but the count and text change
            // only when the guid matches this segment. Two matching messages with 4 and 6 produce
            // "Load 10 new options".
            ShowLoadNewButton = true;

            if (AirTicketSearchOption.SegmentGuid == newOptions.Item1)
            {
                _totalNewTicketOptions += newOptions.Item2;

                LoadNewButtonText = $"Load {_totalNewTicketOptions} new options";
            }
        }
    }
}
