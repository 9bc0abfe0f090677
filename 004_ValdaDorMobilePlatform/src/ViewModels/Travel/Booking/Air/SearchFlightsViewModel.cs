/*
 * Drives the flight search form of the booking flow. It loads the airport lists, the user's
 * profile departure airport and a default cabin, then lets the user fill either one search or a
 * list of multi-city legs through picker dialogs. Context holds the return or one-way search and
 * also the flight type selector that decides which mode is active, while MultiCitySearches holds
 * one SearchFlightsContext per leg. Until viewSetup finishes loading, the airport pickers receive
 * the empty lists created in the constructor. A successful search stores the ticket options in
 * BookingManager.Current, restarts the booking timer and navigates to the flight selection
 * overview page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Syncfusion.SfCalendar.XForms;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Flight;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.General;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.Observers;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Extensions.Extensions;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air
{
    /// <summary>
    /// Each command routes to a private action method. Search results, the booking timer and the
    /// traveller data are read from or written to the shared BookingManager.Current rather than
    /// held here.
    /// </summary>
    public class SearchFlightsViewModel : Base.BookingBaseViewModel
    {
        private readonly ITravelRepository _travelRepository;
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly IAirAvailabilityService _airAvailabilityService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Source for the flight type control. It starts with Return and One-Way and gains Multi
        /// City when the remote toggle allows it, so the index positions used by
        /// changeFlightTypeAction depend on that toggle.
        /// </summary>
        private ObservableCollection<FlightTypeSelector> _flightTypeSelections;
        private ObservableCollection<TicketOptionType> _ticketOptions;
        private ObservableCollection<FlightConnection> _flightConnections;
        /// <summary>
        /// One context per multi-city leg. The add and remove actions cap it at six legs and refuse
        /// to drop the last one, and clearSearchesAction replaces the whole collection.
        /// </summary>
        private ObservableCollection<SearchFlightsContext> _multiCitySearches;
        /// <summary>
        /// The three visibility flags are set together by the flight-type handler in
        /// setPropertyChangeNotifications.
        /// </summary>
        private bool _showReturnLeg;
        private bool _showMultiCitySearch;
        private bool _showNormalSearch;

        /// <summary>
        /// Airports passed to the picker as its default list; viewSetup replaces this with the
        /// loaded list.
        /// </summary>
        ObservableCollection<MasterLocation> DefaultAirports { get; set; }

        /// <summary>
        /// Full airport list the picker filters against; it stays empty unless viewSetup's load
        /// succeeds.
        /// </summary>
        ObservableCollection<MasterLocation> AllAirports { get; set; }

        /// <summary>
        /// Main search state for return and one-way searches. Its FlightTypeSelector also decides
        /// the mode when multi-city is chosen, even though the legs themselves live in
        /// MultiCitySearches.
        /// </summary>
        public SearchFlightsContext Context { get; set; }

        public ObservableCollection<FlightTypeSelector> FlightTypeSelections
        {
            get => _flightTypeSelections;
            set => SetProperty(ref _flightTypeSelections, value);
        }

        public ObservableCollection<TicketOptionType> TicketOptions
        {
            get => _ticketOptions;
            set => SetProperty(ref _ticketOptions, value);
        }

        public ObservableCollection<FlightConnection> FlightConnections
        {
            get => _flightConnections;
            set => SetProperty(ref _flightConnections, value);
        }

        public ObservableCollection<SearchFlightsContext> MultiCitySearches
        {
            get => _multiCitySearches;
            set => SetProperty(ref _multiCitySearches, value);
        }

        public bool ShowReturnLeg
        {
            get => _showReturnLeg;
            set => SetProperty(ref _showReturnLeg, value);
        }

        public bool ShowMultiCitySearch
        {
            get => _showMultiCitySearch;
            set => SetProperty(ref _showMultiCitySearch, value);
        }

        public bool ShowNormalSearch
        {
            get => _showNormalSearch;
            set => SetProperty(ref _showNormalSearch, value);
        }

        public DelegateCommand SearchFlightsClickCommand { get; }

        public DelegateCommand ClearSearchesClickCommand { get; }

        public DelegateCommand<ValidatableObject<MasterLocation>> SelectAirportClickCommand { get; }

        public DelegateCommand<ValidatableObject<DateTime?>> SelectTravelDateClickCommand { get; }

        public DelegateCommand<ValidatableObject<Cabin>> SelectCabinClickCommand { get; }

        public DelegateCommand<ValidatableObject<TicketGroup>> SelectTicketGroupClickCommand { get; }

        public DelegateCommand<Cabin> AddMultiCityLegClickCommand { get; }

        public DelegateCommand<Guid?> RemoveMultiCityLegClickCommand { get; }

        public DelegateCommand<SelectionChangeValue> ChangeFlightTypeClickCommand { get; }

        public DelegateCommand<SelectionChangeValue> ChangeFlightConnectionClickCommand { get; }

        public DelegateCommand<SelectionChangeValue> ChangeTicketOptionTypeClickCommand { get; }

        public SearchFlightsViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            ITravelRepository travelRepository,
            IMyProfileRepository myProfileRepository,
            IAirAvailabilityService airAvailabilityService,
            IDialogService dialogService) :
            base(navigationService, pageDialogService)
        {
            _travelRepository = travelRepository;
            _myProfileRepository = myProfileRepository;
            _airAvailabilityService = airAvailabilityService;
            _dialogService = dialogService;
            Context = new SearchFlightsContext();
            _multiCitySearches = new ObservableCollection<SearchFlightsContext>();
            AllAirports = new ObservableCollection<MasterLocation>();
            // List order matters: viewSetup takes First() of each list as the default, so Return,
            // the "2x one-ways" option (TicketType.OneWay) and Direct start selected.
            _flightTypeSelections = new ObservableCollection<FlightTypeSelector>
            {
                new FlightTypeSelector {Text = "Return", IconFont = "⇄", Type = FlightType.Return },
                new FlightTypeSelector { Text = "One-Way", IconFont = "\uF178", Type = FlightType.OneWay }
            };
            _ticketOptions = new ObservableCollection<TicketOptionType>()
            {
                new TicketOptionType {Text = "2x one-ways", Type = TicketType.OneWay},
                new TicketOptionType {Text = "1x return", Type = TicketType.Return}
            };
            _flightConnections = new ObservableCollection<FlightConnection>
            {
                new FlightConnection {Text = "Direct", Type = FlightConnectionType.Direct},
                new FlightConnection {Text = "1 Stop", Type = FlightConnectionType.SingleStopOnly},
                new FlightConnection {Text = "2+ Stops", Type = FlightConnectionType.MultipleStops}
            };
            DefaultAirports = new ObservableCollection<MasterLocation>();
            SearchFlightsClickCommand = new DelegateCommand(searchFlightsAction);
            // Clear is enabled only while content is visible. OnLoadingStatusChange re-queries
            // this so the button disables during loading.
            ClearSearchesClickCommand = new DelegateCommand(clearSearchesAction, () => IsContentVisible);
            SelectAirportClickCommand = new DelegateCommand<ValidatableObject<MasterLocation>>(selectAirportAction);
            SelectTravelDateClickCommand = new DelegateCommand<ValidatableObject<DateTime?>>(selectDateAction);
            SelectCabinClickCommand = new DelegateCommand<ValidatableObject<Cabin>>(selectCabinAction);
            SelectTicketGroupClickCommand = new DelegateCommand<ValidatableObject<TicketGroup>>(selectTicketGroupAction);
            AddMultiCityLegClickCommand = new DelegateCommand<Cabin>(addMultiCityLegAction);
            RemoveMultiCityLegClickCommand = new DelegateCommand<Guid?>(removeMultiCityLegAction);
            ChangeFlightTypeClickCommand = new DelegateCommand<SelectionChangeValue>(changeFlightTypeAction);
            ChangeFlightConnectionClickCommand = new DelegateCommand<SelectionChangeValue>(changeFlightConnectionAction);
            ChangeTicketOptionTypeClickCommand = new DelegateCommand<SelectionChangeValue>(changeTicketOptionTypeAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private async Task viewSetup()
        {
            // The page stays in Loading until the final ShowContent call. The early returns on
            // failed airport loads navigate back without ever showing content.
            ChangeContentStatus(LoadingStatus.Loading);
            // The flight-type handler is attached before the default flight type is assigned
            // further down in this method.
            setPropertyChangeNotifications();
            SetPageTitle("Search Flights");

            // Remote configuration toggles
            var searchMultiCityConfig = RemoteConfigManager.Current.GetFeatureToggleConfig("search-multi-city")
                .Data;
            // Multi City is appended after the two fixed entries, so it sits at index 2 when
            // present. A null toggle payload or any other variation type leaves it out.
            if (searchMultiCityConfig != null &&
                searchMultiCityConfig.VariationType == VariationType.Available)
            {
                _flightTypeSelections.Add(new FlightTypeSelector {Text = "Multi City", IconFont = "\uE5DF", Type = FlightType.MultiCity});
            }
            
            // Resets Context first; the profile airport and the cabin are then applied on top of
            // those defaults.
            Context.SetDefaultSearch();

            var userProfileAdditional = await _myProfileRepository.GetUserProfileAdditional();
            // The profile's departure airport text is used as a search term, and the first result
            // of type Airport is taken. When nothing matches, the starting destination becomes
            // null.
            if (!string.IsNullOrEmpty(userProfileAdditional.Data?.DepartureAirport))
            {
                var searchAirportsResult =
                    await _travelRepository.SearchAirports(userProfileAdditional.Data.DepartureAirport);
                Context.StartingDestination.Value =
                    searchAirportsResult.Data?.Where(x => x.Type == LocationType.Airport)
                        .FirstOrDefault();
            }

            // Both requests are started before either is awaited, so they run concurrently.
            // WhenAll waits for both, and the awaits that follow only read the completed results.
            var defaultAirportsTask = _travelRepository.GetDefaultAirports();
            var allAirportsTask = _travelRepository.GetAllAirports();

            await Task.WhenAll(defaultAirportsTask, allAirportsTask);

            var defaultAirportsResponse = await defaultAirportsTask;
            var allAirportsResponse = await allAirportsTask;
            
            // A failure of either list shows the server message and leaves the page. It returns
            // before any defaults, the timer subscription or the content status are set.
            if (defaultAirportsResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    defaultAirportsResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
                return;
            }

            if (allAirportsResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), allAirportsResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
                return;
            }
            
            DefaultAirports = new ObservableCollection<MasterLocation>(defaultAirportsResponse.Data);
            AllAirports = new ObservableCollection<MasterLocation>(allAirportsResponse.Data);

            // A cabin lookup failure is reported but does not stop setup, and Context keeps
            // whatever cabin SetDefaultSearch gave it.
            var response = await _travelRepository.SearchCabins("Economy");

            if (response.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
            else
            {
                // Picks the cabin with Id 4 from the results and falls back to an empty Cabin when
                // none has that Id.
                Context.CabinType.Value =
                    response.Data.FirstOrDefault(x => x.Id == 4) ?? new Cabin();
            }

            // The first multi-city leg is seeded with the same cabin. The Data?. access covers a
            // failed response, in which case the leg gets an empty Cabin.
            var economyCabin = response.Data?.FirstOrDefault(x => x.Id == 4);
            if(economyCabin == null)
            {
                economyCabin = new Cabin();
            }
            addMultiCityLegAction(economyCabin);
            
            // Defaults come from the first entry of each list: Return, the "2x one-ways" option
            // and Direct.
            Context.FlightTypeSelector.Value = FlightTypeSelections.First();
            Context.TicketOption.Value = TicketOptions.First();
            Context.FlightConnection.Value = FlightConnections.First();

            BookingManager.Current.RemainingTimeHandler.Subscribe(this);
            
            ChangeContentStatus(LoadingStatus.ShowContent);
            
            // The air availability connection is opened only after content is shown, so the form
            // is usable while it connects.
            await _travelRepository.ConnectAirAvailability();
        }

        private void setPropertyChangeNotifications()
        {
            // Maps the flight type to visibility. Return shows the return leg in the normal form,
            // and One-Way hides it. Anything else, including Multi City or no selection, swaps the
            // normal form for the multi-city list and sets ShowReturnLeg.
            Context.FlightTypeSelector.OnValueChangeEvent = d =>
            {
                if (Context.FlightTypeSelector.Value?.Type == FlightType.Return)
                {
                    ShowReturnLeg = true;
                    ShowMultiCitySearch = false;
                    ShowNormalSearch = true;
                }
                else if (Context.FlightTypeSelector.Value?.Type == FlightType.OneWay)
                {
                    ShowReturnLeg = false;
                    ShowMultiCitySearch = false;
                    ShowNormalSearch = true;
                }
                else
                {
                    ShowMultiCitySearch = true;
                    ShowNormalSearch = false;
                    ShowReturnLeg = true;
                }
            };
        }

        protected override void OnLoadingStatusChange()
        {
            base.OnLoadingStatusChange();

            // The clear command's can-execute reads IsContentVisible, so it is re-evaluated on
            // every loading status change.
            ClearSearchesClickCommand.RaiseCanExecuteChanged();
        }

        private async void searchFlightsAction()
        {
            // Stays false when no flight type is selected, so the search is skipped without any
            // message.
            var isValid = false;
            if (Context.FlightTypeSelector.Value?.Type == FlightType.MultiCity)
            {
                var isMultiCityValid = true;
                // Every leg is validated, even after an earlier one fails, so each leg's
                // ValidateMultiCity runs. The flag only records whether any leg failed.
                foreach (var context in MultiCitySearches)
                {
                    var isMVal = context.ValidateMultiCity();
                    if (isMultiCityValid && !isMVal)
                    {
                        isMultiCityValid = false;
                    }
                }
                isValid = isMultiCityValid;
            }
            else if (Context.FlightTypeSelector.Value?.Type == FlightType.OneWay)
            {
                isValid = Context.ValidateOneWay();
            }
            else if (Context.FlightTypeSelector.Value?.Type == FlightType.Return)
            {
                isValid = Context.Validate();
            }

            if (!isValid) return;

            ChangeContentStatus(LoadingStatus.Loading);

            // Re-applies the locality rule to Context's two airports before the request is sent.
            // Multi-city legs are not inspected.
            setTicketType();

            // Starts a new air search in the shared booking manager and attaches a new result
            // handler built on the availability service before the request is sent.
            BookingManager.Current.StartNewAirSearch();
            BookingManager.Current.AirResultHandler = new AirAvailabilityResultHandler(_airAvailabilityService);

            BookingManager.Current.FlightType = Context.FlightTypeSelector.Value.Type;
            var contexts = new List<SearchFlightsContext>();
            // Return and one-way send the single Context. Multi-city sends a snapshot of the legs
            // in display order; for example, three legs produce a three-element list.
            if (BookingManager.Current.FlightType == FlightType.Return ||
                BookingManager.Current.FlightType == FlightType.OneWay)
            {
                contexts.Add(Context);
            }
            else
            {
                contexts = MultiCitySearches.ToList();
            }
            
            var response = await _travelRepository.RequestFlights(
                Context.FlightTypeSelector.Value.Type,
                contexts,
                BookingManager.Current.Travellers,
                BookingManager.Current.PreferredVendor);

            // On failure the form is shown again with its values intact, and the booking timer is
            // not touched.
            if (response.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }
            
            // The booking timer is reset and restarted only after a successful request.
            BookingManager.Current.ResetBookingTimer();
            BookingManager.Current.StartBookingTimer();

            BookingManager.Current.TicketSearchOptions = response.Data;
            LoggingManager.Current.AddActionBreadcrumb("Flight Selection Overview");
            await NavigationHandler.NavigateToPageAsync(
                NavigationService,
                "FlightSelectionOverviewPage");

            // Runs after the awaited navigation call returns, putting this page back into its
            // content state.
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        private void clearSearchesAction()
        {
            // Replaces the collection rather than clearing it and then adds one fresh leg, so the
            // multi-city list restarts with a single leg. That leg gets an empty Cabin because no
            // cabin is passed.
            MultiCitySearches = new ObservableCollection<SearchFlightsContext>();
            addMultiCityLegAction();
            Context.SetDefaultSearch();
            // Resets the ticket option to a new OneWay value and the connection to the first
            // entry, Direct.
            Context.TicketOption.Value = new TicketOptionType
            {
                Type = TicketType.OneWay
            };
            Context.FlightConnection.Value = FlightConnections.FirstOrDefault();
        }

        private async void selectAirportAction(ValidatableObject<MasterLocation> parameter)
        {
            // Returns while another dialog is open, so repeated taps cannot open a second picker.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            if (parameter == null) return;

            // On every open the picker gets new collections that wrap the current airport lists.
            // UseDefaultList is set, and DefaultAirports is passed alongside the full AllAirports
            // filter list.
            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new PickerOptionBase
                    {
                        ItemType = ValuePickerItemType.Airports,
                        IsMultiSelect = false,
                        FilterList = new ObservableCollection<Abstractions.Picker.IPickerValue>(AllAirports),
                        UseDefaultList = true,
                        DefaultList = new ObservableCollection<Abstractions.Picker.IPickerValue>(DefaultAirports)
                    }
                },
            };

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);

            // Accepts the result only when it carries a MasterLocation. Cancelling, or any other
            // payload, leaves the field unchanged.
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult &&
                pickerResult.Value is MasterLocation location)
            {
                // Picking the current airport again, whether equal or sharing its Id, returns
                // before setTicketType runs.
                if (location == parameter.Value || location.Id == (parameter.Value?.Id))
                    return;

                parameter.Value = location;
                // The ticket rule checks Context's airports regardless of which field changed. For
                // example, picking a leg airport in multi-city mode still re-checks the main
                // search.
                setTicketType();
            }
        }

        private async void selectDateAction(ValidatableObject<DateTime?> property)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;
            if (property == null) return;

            if (Context.FlightTypeSelector.Value?.Type == FlightType.MultiCity)
            {
                // Finds the leg by matching its DepartureDate object. If no leg matches, IndexOf
                // returns -1 and the first-leg limits apply.
                var index = MultiCitySearches.IndexOf(
                    MultiCitySearches.FirstOrDefault(
                        x => x.DepartureDate == property));

                // A later leg may not start before the previous leg's date. For example, with the
                // first two legs on the 10th and 14th, the third leg's minimum is the 14th. If the
                // previous leg has no date, minDate becomes null.
                DateTime? minDate = DateTime.Now;
                if (index > 0)
                {
                    minDate = MultiCitySearches[index - 1].DepartureDate.Value;
                }
                var blockedDates = new List<DateTime>();
                if (index > 0)
                {
                    // Dates from the first leg's date up to the day before minDate are also
                    // blocked. With the first leg on the 10th and a minimum of the 14th, the 10th
                    // to the 13th are blocked. When either date is missing, nothing is blocked.
                    var selectedDate = MultiCitySearches.FirstOrDefault()?.DepartureDate.Value;
                    if (selectedDate != null && minDate != null)
                    {
                        for (var date = selectedDate.Value; date <= minDate.Value.AddDays(-1); date = date.AddDays(1))
                        {
                            blockedDates.Add(date);
                        }
                    }
                }

                // Selectable dates run from the minimum up to two years from now.
                var options = new CalendarPickerOptions
                {
                    MaximumDate = DateTime.Now.AddYears(2),
                    MinimumDate = minDate,
                    SelectionMode = SelectionMode.Single,
                    BlockedOutDates = blockedDates
                };

                // Preselects the existing date so the calendar opens on it.
                if (property.Value != null)
                    options.SelectedDate = property.Value;

                var dialogParameters = new DialogParameters
                {
                    {"CalendarOptions", options},
                };
                
                LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");
                var result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", dialogParameters);

                // Only a CalendarPickerResult is applied; cancelling leaves the date unchanged.
                if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                    result.Parameters["SelectedCalendarResult"] as CalendarPickerResult is {} pickerResult)
                {
                    property.Value = pickerResult.SelectedDate;
                }
            }
            else if (Context.FlightTypeSelector.Value?.Type == FlightType.OneWay)
            {
                // One-way uses a single date from now onwards, with no leg constraints.
                var options = new CalendarPickerOptions
                {
                    MaximumDate = DateTime.Now.AddYears(2),
                    MinimumDate = DateTime.Now,
                    SelectionMode = SelectionMode.Single
                };

                if (property.Value != null)
                    options.SelectedDate = property.Value;

                var dialogParameters = new DialogParameters
                {
                    {"CalendarOptions", options},
                };
                
                LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");
                var result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", dialogParameters);

                if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                    result.Parameters["SelectedCalendarResult"] as CalendarPickerResult is {} pickerResult)
                {
                    property.Value = pickerResult.SelectedDate;
                }
            }
            else
            {
                // Return branch, also reached when no flight type is selected. One range picker
                // sets departure and return together.
                var options = new CalendarPickerOptions
                {
                    MaximumDate = DateTime.Now.AddYears(2),
                    MinimumDate = DateTime.Now,
                    SelectionMode = SelectionMode.Range
                };

                // The existing range is preselected only when both ends are set.
                if (Context.DepartureDate.Value != null &&
                    Context.ReturnDate.Value != null)
                {
                    options.SelectedRange = new SelectionRange(Context.DepartureDate.Value.Value,
                        Context.ReturnDate.Value.Value);
                }

                var dialogParameters = new DialogParameters
                {
                    {"CalendarOptions", options},
                };
                
                LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");
                var result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", dialogParameters);

                // The result must carry a non-null SelectedRange, and both dates are then written
                // from that range.
                if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                    result.Parameters["SelectedCalendarResult"] as CalendarPickerResult is {SelectedRange : { }} pickerResult)
                {
                    Context.DepartureDate.Value = pickerResult.SelectedRange.StartDate;
                    Context.ReturnDate.Value = pickerResult.SelectedRange.EndDate;
                }
            }
        }

        private async void selectCabinAction(ValidatableObject<Cabin> property)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            if (property == null) return;

            // Only the item type is passed; unlike the airport picker, no item lists are supplied.
            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new PickerOptionBase
                    {
                        ItemType = ValuePickerItemType.Cabins,
                        IsMultiSelect = false,
                    }
                },
            };

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // Any picker result is cast to Cabin. A cancelled dialog without the key leaves
                // the property unchanged.
                property.Value = (Cabin) pickerResult.Value;
            }
        }

        private async void selectTicketGroupAction(ValidatableObject<TicketGroup> property)
        {
            if (property == null) return;

            // Every non-null call ends in the same not-applicable alert; the multi-city branch
            // only returns earlier.
            if (Context.FlightTypeSelector.Value?.Type == FlightType.MultiCity)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.NotApplicable),
                    LocalizationHelper.Localize(LocalizationKey
                        .TicketGroupChildrenNotAvailableWithCurrentSelection),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }

            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.NotApplicable),
                LocalizationHelper.Localize(LocalizationKey
                    .TicketGroupChildrenNotAvailableWithCurrentSelection),
                LocalizationHelper.Localize(LocalizationKey.System_Ok));
        }

        private void addMultiCityLegAction(Cabin economyCabin = null)
        {
            // Caps the list at six legs. With six present, 6 + 1 > 6 and nothing is added.
            if (MultiCitySearches.Count + 1 > 6)
            {
                return;
            }
            var newLeg = new SearchFlightsContext();
            newLeg.SetMultiCityDefaultSearch();
            newLeg.CabinType.Value = economyCabin ?? new Cabin();
            newLeg.TicketOption.Value = new TicketOptionType
            {
                Type = TicketType.Return
            };
            newLeg.FlightConnection.Value = FlightConnections.FirstOrDefault();
            // Numbering follows the current count, so the third leg added becomes "Flight 3" with
            // Id 3.
            newLeg.TicketGroup.Value = new TicketGroup
            {
                DisplayValue = $"Flight {MultiCitySearches.Count + 1}",
                Id = MultiCitySearches.Count + 1
            };
            // Chains legs: the new leg starts where the last one ends and copies the last leg's
            // cabin, overriding the cabin passed in.
            var lastLeg = MultiCitySearches.LastOrDefault();
            if (lastLeg != null)
            {
                newLeg.StartingDestination.Value = lastLeg.EndingDestination.Value;
                newLeg.CabinType.Value = lastLeg.CabinType.Value;
            }
            MultiCitySearches.Add(newLeg);
        }

        private void removeMultiCityLegAction(Guid? id)
        {
            // Ignores a null id and refuses to remove the last remaining leg. For example, with
            // one leg, 1 - 1 <= 0 and it returns.
            if (!id.HasValue || MultiCitySearches.Count - 1 <= 0)
            {
                return;
            }
            // Removes every leg with that SegmentGuid. The remaining legs keep the numbering they
            // were given when added.
            MultiCitySearches.RemoveAll(x => x.SegmentGuid == id.Value);
        }

        private void changeFlightTypeAction(SelectionChangeValue property)
        {
            if (property == null)
            {
                return;
            }

            // Out-of-range indexes and a Property of another type are ignored. With Multi City
            // enabled, index 2 selects it.
            if (property.Index >= 0 && property.Index < FlightTypeSelections.Count)
            {
                var item = FlightTypeSelections[property.Index];
                if (property.Property is ValidatableObject<FlightTypeSelector> obj)
                {
                    obj.Value = item;
                }
            }
        }
        
        private void changeFlightConnectionAction(SelectionChangeValue property)
        {
            if (property == null)
            {
                return;
            }

            if (property.Index >= 0 && property.Index < FlightConnections.Count)
            {
                // For example, index 1 selects "1 Stop" and index 2 selects "2+ Stops".
                var item = FlightConnections[property.Index];
                if (property.Property is ValidatableObject<FlightConnection> obj)
                {
                    obj.Value = item;
                }
            }
        }
        
        /// <summary>
        /// Two one-way tickets are only offered between local airports: once either chosen airport
        /// is regional or international, the search is ticketed as one return.
        /// </summary>
        private void setTicketType()
        {
            var startingDestination = Context.StartingDestination.Value;
            var endingDestination = Context.EndingDestination.Value;
            // Leaves the current option in place until both airports are chosen.
            if (startingDestination == null || endingDestination == null) return;

            if (startingDestination.Locality != Locality.Local || endingDestination.Locality != Locality.Local)
                Context.TicketOption.Value = TicketOptions.FirstOrDefault(x => x.Type == TicketType.Return);
        }

        private void changeTicketOptionTypeAction(SelectionChangeValue property)
        {
            if (property == null)
            {
                return;
            }

            // Index 0 is "2x one-ways" and index 1 is "1x return". Out-of-range indexes and a
            // Property of another type are ignored.
            if (property.Index >= 0 && property.Index < TicketOptions.Count)
            {
                var item = TicketOptions[property.Index];
                if (property.Property is ValidatableObject<TicketOptionType> obj)
                {
                    obj.Value = item;
                }
            }
        }
    }
}
