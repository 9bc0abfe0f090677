/*
 * Holds the state of one booking flow: a 20-minute countdown and, for each search segment keyed by
 * Guid, the flight options received, the filter groups built from them and the filtered, sorted
 * list that pages are served from. AddTicketOptions appends a batch, rebuilds the stop, bag and
 * vendor filter options from all options so far, refilters and sorts, then announces the batch
 * size over MessagingCenter. FilterTicketOptions reruns the same filtering with new selections.
 * The countdown uses a System.Timers.Timer that ticks only after StartBookingTimer, publishes
 * every second through RemainingTime and its Rx subject, and on expiry shows an alert and returns
 * to the root page on the main thread. SubscribeToBookingResponse arms a one-shot listener that
 * clears the search, stops the countdown, disconnects the availability service and shows the
 * success dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Subjects;
using System.Timers;
using Prism;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Models.DataModels.Company;
using ValdaDor.Mobile.Platform.Models.DataModels.Policy;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Session;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.FilterTypes;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Filters;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Observers;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace ValdaDor.Mobile.Platform.Services.StateManagers
{
    public class BookingStateManager : BindableBase, IDisposable
    {
        /// <summary>
        /// Number of options per page, used by both GetTicketOptions and CanLoadMoreTicketOptions.
        /// </summary>
        private const int TicketOptionPageSize = 20;
        /// <summary>
        /// Tick period in milliseconds; the counter treats each tick as one second, and
        /// ForceUpdateTimer corrects any drift against the wall clock.
        /// </summary>
        private const int TimerInterval = 1000;
        /// <summary>
        /// Session length in seconds (1200 s is 20 minutes), used both as the starting counter and
        /// as the offset for the wall-clock deadline.
        /// </summary>
        private const int MaxSessionTime = 1200;

        /// <summary>
        /// Despite its name, this is the wall-clock deadline (set-up time plus MaxSessionTime) that
        /// ForceUpdateTimer resyncs against.
        /// </summary>
        private DateTime _bookingStartTime;

        /// <summary>
        /// Seconds left, counted down by timer ticks; 0 means expired.
        /// </summary>
        private int _timeDuration;
        private TimeSpan _timeRemaining;

        /// <summary>
        /// Starts with empty per-segment dictionaries and no timer; the countdown exists only once
        /// ResetBookingTimer, StartNewAirSearch or StartBookingTimer builds it.
        /// </summary>
        public BookingStateManager()
        {
            GroupedAirFilters = new Dictionary<Guid, GroupedAirFilters>();
            AvailableFlights = new Dictionary<Guid, List<TicketOption>>();
            FilteredAvailableFlights = new Dictionary<Guid, List<TicketOption>>();

            BookingResponse = null;
            Session = null;
            AirResultHandler = null;
            BookingResultHandler = null;
            BookingTimer = null;

            Travellers = new List<Traveller>();
            CostCenters = new List<CostCenterAllocation>();
            BusinessUnit = null;
            PolicyApplied = null;
            PreferredVendor = null;
            TicketSearchOptions = new List<ITravelSearchOption>();

            BookingStarted = DateTime.Now;

            RemainingTimeHandler = new Subject<TimeSpan>();

            setupAirFilterGroups();
        }

        /// <summary>
        /// Every option received per segment, in arrival order; the source for filtering, key
        /// lookup, counts and the lowest price.
        /// </summary>
        private Dictionary<Guid, List<TicketOption>> AvailableFlights { get; set; }
        /// <summary>
        /// Per segment, the result of the last filter and sort, which paging reads; it can point to
        /// the same list as AvailableFlights when paging registers a segment before any filtering.
        /// </summary>
        private Dictionary<Guid, List<TicketOption>> FilteredAvailableFlights { get; set; }

        /// <summary>
        /// Filter groups per segment, created on the first batch or by GetAirFilters, or replaced
        /// by FilterTicketOptions.
        /// </summary>
        private Dictionary<Guid, GroupedAirFilters> GroupedAirFilters { get; set; }

        public bool IsCompleted { get; set; }
        public BookingCompleteResponse BookingResponse { get; set; }
        public TravelSession Session { get; set; }
        public CompanyRules Rules { get; set; }
        public Guid OperationId { get; set; }
        public AirAvailabilityResultHandler AirResultHandler { get; set; }
        public TravelBookingResultHandler BookingResultHandler { get; set; }
        public DateTime BookingStarted { get; private set; }
        public Timer BookingTimer { get; set; }

        public TimeSpan RemainingTime
        {
            get => _timeRemaining;
            set
            {
                // Pushed to the subject before SetProperty so Rx subscribers get every value,
                // while PropertyChanged is raised only when the value differs.
                RemainingTimeHandler.OnNext(value);
                SetProperty(ref _timeRemaining, value);
            }
        }

        public List<Traveller> Travellers { get; set; }
        public List<CostCenterAllocation> CostCenters { get; set; }
        public BusinessUnit BusinessUnit { get; set; }
        public PolicyGroup PolicyApplied { get; set; }
        public Vendor PreferredVendor { get; set; }
        public FlightType FlightType { get; set; }
        public List<ITravelSearchOption> TicketSearchOptions { get; set; }
        /// <summary>
        /// Emits each remaining-time value; it is completed on expiry in handleTimeCompleted and
        /// released in Dispose.
        /// </summary>
        public Subject<TimeSpan> RemainingTimeHandler { get; set; }

        public void Dispose()
        {
            // After disposal, an OnNext through the RemainingTime setter throws
            // ObjectDisposedException.
            RemainingTimeHandler.Dispose();
        }

        private void setupBookingTimer()
        {
            _timeDuration = MaxSessionTime;
            // Detaching the handler from the previous timer keeps that timer's ticks from
            // decrementing the shared counter.
            if (BookingTimer != null)
            {
                BookingTimer.Elapsed -= BookingTimerOnElapsed;
            }

            // The new timer is not started here; StartBookingTimer does that.
            BookingTimer = new Timer {Interval = TimerInterval};
            // The deadline is fixed at set-up, so ForceUpdateTimer measures from this moment, not
            // from when the timer is started.
            _bookingStartTime = DateTime.Now.AddSeconds(MaxSessionTime);
            BookingTimer.Elapsed += BookingTimerOnElapsed;
        }

        /// <summary>
        /// Timer.Elapsed fires on a thread-pool thread, not the UI thread. Each tick takes one
        /// second off. When it reaches exactly 0 the timer stops and expiry runs once.
        /// </summary>
        private void BookingTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // With the counter at 1, a tick sets it to 0 and publishes TimeSpan.Zero; only the
            // following tick reaches this branch, so expiry runs about one second after zero is
            // shown.
            if (_timeDuration == 0)
            {
                BookingTimer.Stop();

                handleTimeCompleted();
            }
            else if (_timeDuration > 0)
            {
                // The counter never goes negative, since this branch requires a positive value and
                // ForceUpdateTimer clamps at 0.
                _timeDuration--;
                var time = TimeSpan.FromSeconds(_timeDuration);
                RemainingTime = time;
            }
        }

        /// <summary>
        /// Resyncs the counter with the wall clock, for cases where ticks were missed. Example: if
        /// the deadline is 300.7 s away, the counter becomes 300, because the cast drops the
        /// fraction. If the deadline has passed, the counter becomes 0.
        /// </summary>
        public void ForceUpdateTimer()
        {
            _timeDuration = Math.Max(0, (int) (_bookingStartTime - DateTime.Now).TotalSeconds);
            RemainingTime = TimeSpan.FromSeconds(_timeDuration);
        }

        /// <summary>
        /// Runs on the timer's thread-pool thread, so services are resolved from the Prism
        /// container and all UI work is posted to the main thread.
        /// </summary>
        private void handleTimeCompleted()
        {
            var pageDialogService =
                (IPageDialogService) PrismApplicationBase.Current.Container.Resolve(typeof(IPageDialogService));
            var navigationService =
                (INavigationService) PrismApplicationBase.Current.Container.Resolve(typeof(INavigationService));

            // A completed Subject ignores later OnNext calls, so any value set after expiry
            // reaches only PropertyChanged.
            RemainingTimeHandler.OnCompleted();
            // The check reads the remaining time of BookingManager.Current, not of this instance,
            // so the alert and navigation run only when that booking shows zero.
            if (BookingManager.Current.RemainingTime == TimeSpan.Zero)
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await pageDialogService.DisplayAlertAsync(
                        LocalizationHelper.Localize(LocalizationKey.Attention),
                        LocalizationHelper.Localize(LocalizationKey.BookingTimerExpired),
                        LocalizationHelper.Localize(LocalizationKey.Dismiss)
                    );

                    // Navigation starts only after the user dismisses the alert.
                    await navigationService.GoBackToRootAsync();
                });
        }

        /// <summary>
        /// Drops all segments, filter groups and search options, and rebuilds the timer with a
        /// fresh 1200-second counter and deadline, leaving it stopped.
        /// </summary>
        public void StartNewAirSearch()
        {
            AvailableFlights = new Dictionary<Guid, List<TicketOption>>();
            FilteredAvailableFlights = new Dictionary<Guid, List<TicketOption>>();
            GroupedAirFilters = new Dictionary<Guid, GroupedAirFilters>();
            ResetBookingTimer();
            TicketSearchOptions = new List<ITravelSearchOption>();
            setupAirFilterGroups();
        }

        private void addVendorFilterOption(Guid segmentGuid, Vendor vendor)
        {
            // Vendors are keyed by CompanyId, so a carrier that appears on many flights yields one
            // option.
            if (GroupedAirFilters[segmentGuid].VendorFilterGroup.FilterOptions.Any(x => x.Id == vendor.CompanyId))
                return;

            GroupedAirFilters[segmentGuid].VendorFilterGroup.FilterOptions.Add(new FilterOption
            {
                Id = vendor.CompanyId,
                Title = vendor.Name,
                Type = AirGeneralFilterType.Vendor
            });
            // Sorting by Title replaces the collection instance rather than reordering it, so code
            // holding the previous collection still has the unsorted one.
            GroupedAirFilters[segmentGuid].VendorFilterGroup.FilterOptions =
                new ObservableCollection<FilterOption>(GroupedAirFilters[segmentGuid]
                                                       .VendorFilterGroup.FilterOptions.OrderBy(x => x.Title));

            // The vendor group starts hidden in setupAirFilterGroups and becomes visible once any
            // vendor is added.
            GroupedAirFilters[segmentGuid].VendorFilterGroup.IsVisible = true;
        }

        private void addStopsFilterOption(Guid segmentGuid, int stops)
        {
            // The stop count doubles as the option Id, which filterTicketOptions compares with
            // each leg's NumberOfStops.
            if (GroupedAirFilters[segmentGuid].StopsFilterGroup.FilterOptions.Any(x => x.Id == stops))
                return;

            var title = "";
            // Example: 0 gives Direct, 1 gives 1 Stop and 3 gives 3 Stops.
            switch (stops)
            {
                case 0:
                    title = "Direct";
                    break;
                case 1:
                    title = "1 Stop";
                    break;
                default:
                    title = $"{stops} Stops";
                    break;
            }

            GroupedAirFilters[segmentGuid].StopsFilterGroup.FilterOptions.Add(new FilterOption
            {
                Type = AirGeneralFilterType.FlightConnection,
                Title = title,
                Id = stops
            });
            // Ordering by Id puts Direct first, followed by rising stop counts.
            GroupedAirFilters[segmentGuid].StopsFilterGroup.FilterOptions =
                new ObservableCollection<FilterOption>(GroupedAirFilters[segmentGuid]
                                                       .StopsFilterGroup.FilterOptions.OrderBy(x => x.Id));

            GroupedAirFilters[segmentGuid].StopsFilterGroup.IsVisible = true;
        }

        private void addBagFilterOption(Guid segmentGuid, Bag bag)
        {
            // Flights without a bag allowance add no option.
            if (bag == null)
                return;

            // The cast assumes every option in the bag group is a BagFilterOption, as the ones
            // added below are; any other type throws InvalidCastException.
            if (GroupedAirFilters[segmentGuid].BagsFilterGroup.FilterOptions.Any(x =>
                ((BagFilterOption) x).Count == bag.CheckedInCount))
                return;

            var title = "";
            switch (bag.CheckedInCount)
            {
                case 0:
                    title = "No Bags";
                    break;
                case 1:
                    title = "1 Bag";
                    break;
                default:
                    title = $"{bag.CheckedInCount} Bags";
                    break;
            }

            // Id and Count both hold the checked-in count: filterTicketOptions compares Id, and
            // the duplicate check above compares Count. Example: a count of 2 gives the title 2
            // Bags.
            GroupedAirFilters[segmentGuid].BagsFilterGroup.FilterOptions.Add(new BagFilterOption
            {
                Type = AirGeneralFilterType.Bag,
                Title = title,
                Count = bag.CheckedInCount,
                Id = bag.CheckedInCount
            });
            GroupedAirFilters[segmentGuid].BagsFilterGroup.FilterOptions =
                new ObservableCollection<FilterOption>(GroupedAirFilters[segmentGuid]
                                                       .BagsFilterGroup.FilterOptions.OrderBy(x => x.Id));

            GroupedAirFilters[segmentGuid].BagsFilterGroup.IsVisible = true;
        }

        /// <summary>
        /// Called with the whole accumulated list for a segment, so earlier options are walked
        /// again on each batch; the duplicate checks keep the groups from growing twice.
        /// </summary>
        private void addFilterOptionsForAirTicket(List<TicketOption> ticketOptions)
        {
            foreach (var option in ticketOptions)
            {
                // Stop options come from legs, while bag and vendor options come from each fare's
                // flights.
                foreach (var leg in option.Legs) addStopsFilterOption(option.SegmentGuid, leg.NumberOfStops);

                foreach (var fare in option.Fares)
                foreach (var flight in fare.Flights)
                {
                    {
                        // A null allowance still passes this check and is then dropped inside
                        // addBagFilterOption.
                        if(flight.Class != null)
                            addBagFilterOption(option.SegmentGuid, flight.Class?.BagAllowance);
                    }
                    addVendorFilterOption(option.SegmentGuid, flight.Carrier);
                }
            }
        }

        /// <summary>
        /// A null filters argument refilters with the stored groups. AvailableFlights must already
        /// hold the segment, or the indexer throws KeyNotFoundException.
        /// </summary>
        public void FilterTicketOptions(Guid segmentGuid, GroupedAirFilters filters)
        {
            if (filters != null)
            {
                if (GroupedAirFilters.TryGetValue(segmentGuid, out _))
                    GroupedAirFilters[segmentGuid] = filters;
                else
                    GroupedAirFilters.Add(segmentGuid, filters);
            }

            filterTicketOptions(segmentGuid, AvailableFlights[segmentGuid]);
        }

        /// <summary>
        /// Groups combine with AND, and selections inside a group combine with OR: an option
        /// survives a group if any selection matches any of its legs or flights. Example: with
        /// vendor A and Direct selected, an option stays only if some leg is flown by A and some
        /// leg has no stops.
        /// </summary>
        private void filterTicketOptions(Guid segmentGuid, List<TicketOption> ticketOptions)
        {
            // Options are removed from one copy while the other is iterated, because a list cannot
            // change during a foreach over it; both copies hold the same TicketOption references.
            var unfilteredTicketOptions = ticketOptions.ToList();
            var duplicateUnfilteredTicketOptions = ticketOptions.ToList();

            var filters = GroupedAirFilters[segmentGuid];

            if (filters.VendorFilterGroup.SelectedFilterOptions.Any())
            {
                foreach (var option in duplicateUnfilteredTicketOptions)
                {
                    var keepOption = true;
                    // The vendor check compares each leg's Carrier, although the vendor options
                    // were collected from the carriers of the fares' flights.
                    foreach (var leg in option.Legs)
                    foreach (var selectedFilter in filters.VendorFilterGroup.SelectedFilterOptions)
                        if (selectedFilter.Id == leg.Carrier.CompanyId)
                            keepOption = false;

                    if (keepOption) unfilteredTicketOptions.Remove(option);
                }
            }

            if (filters.BagsFilterGroup.SelectedFilterOptions.Any())
            {
                foreach (var option in duplicateUnfilteredTicketOptions)
                {
                    var keepOption = true;
                    // A flight with no class or no allowance compares as null and never matches a
                    // selection.
                    foreach (var selectedFilter in filters.BagsFilterGroup.SelectedFilterOptions)
                    foreach (var fare in option.Fares)
                    foreach (var flight in fare.Flights)
                        if (selectedFilter.Id == flight.Class?.BagAllowance?.CheckedInCount)
                            keepOption = false;

                    if (keepOption) unfilteredTicketOptions.Remove(option);
                }
            }

            if (filters.StopsFilterGroup.SelectedFilterOptions.Any())
            {
                foreach (var option in duplicateUnfilteredTicketOptions)
                {
                    var keepOption = true;
                    foreach (var leg in option.Legs)
                    foreach (var selectedFilter in filters.StopsFilterGroup.SelectedFilterOptions)
                        if (selectedFilter.Id == leg.NumberOfStops)
                            keepOption = false;

                    if (keepOption) unfilteredTicketOptions.Remove(option);
                }
            }

            // Comparing with the untouched copy shows whether any group removed at least one
            // option.
            filters.IsFiltered = unfilteredTicketOptions.Count < duplicateUnfilteredTicketOptions.Count;

            // set the sort option last
            switch (filters.SortFilterGroup.SelectedFilterOption?.Type)
            {
                case AirGeneralFilterType.Cheapest:
                    FilteredAvailableFlights[segmentGuid] = new List<TicketOption>(unfilteredTicketOptions
                       .OrderBy(x => x.CheapestFare.TotalIncl));
                    break;
                case AirGeneralFilterType.Fastest:
                    // Fastest, DepartureTime and ArrivalTime first reorder each ticket's own Legs,
                    // then order tickets by their first leg. The tickets are shared with
                    // AvailableFlights, so the leg order changes there too, and a ticket with no
                    // legs makes First throw.
                    foreach (var ticket in unfilteredTicketOptions)
                        ticket.Legs = new ObservableCollection<Leg>(ticket.Legs.OrderBy(i => i.Schedule.Duration));

                    FilteredAvailableFlights[segmentGuid] = new List<TicketOption>(unfilteredTicketOptions
                       .OrderBy(i => i.Legs.First().Schedule.Duration));
                    break;
                case AirGeneralFilterType.DepartureTime:
                    foreach (var ticket in unfilteredTicketOptions)
                        ticket.Legs = new ObservableCollection<Leg>(ticket.Legs.OrderBy(i => i.Schedule.StartDate));

                    // If ordering throws here, the exception is swallowed and the segment keeps
                    // its previous filtered list.
                    try
                    {
                        FilteredAvailableFlights[segmentGuid] = new List<TicketOption>(unfilteredTicketOptions
                           .OrderBy(i => i.Legs.First().Schedule.StartDate));
                    }
                    catch (Exception)
                    {
                    }

                    break;
                case AirGeneralFilterType.ArrivalTime:
                    foreach (var ticket in unfilteredTicketOptions)
                        ticket.Legs = new ObservableCollection<Leg>(ticket.Legs.OrderBy(i => i.Schedule.EndDate));

                    FilteredAvailableFlights[segmentGuid] = new List<TicketOption>(unfilteredTicketOptions
                       .OrderBy(i => i.Legs.First().Schedule.EndDate));
                    break;
                // Reached while no sort option is selected, which is the state
                // setupAirFilterGroups leaves; it orders cheapest first, the same as Cheapest.
                default:
                    FilteredAvailableFlights[segmentGuid] =
                        new List<TicketOption>(unfilteredTicketOptions.OrderBy(x => x.CheapestFare.TotalIncl));
                    break;
            }
        }

        /// <summary>
        /// Builds a fresh set of groups: the four sort options are fixed, while stops, bags and
        /// vendors start empty and are filled from incoming flights.
        /// </summary>
        private GroupedAirFilters setupAirFilterGroups()
        {
            var filters = new GroupedAirFilters
            {
                SortFilterGroup = new FilterGroup
                {
                    Title = "Sort By",
                    IsVisible = true
                },
                StopsFilterGroup = new FilterGroup
                {
                    Title = "Flight Connections",
                    IsVisible = true
                },
                BagsFilterGroup = new FilterGroup
                {
                    Title = "Bags",
                    IsVisible = true
                },
                VendorFilterGroup = new FilterGroup
                {
                    Title = "Airlines"
                }
            };

            filters.SortFilterGroup.FilterOptions.Add(new FilterOption
            {
                Type = AirGeneralFilterType.Cheapest,
                Title = "Cheapest"
            });

            filters.SortFilterGroup.FilterOptions.Add(new FilterOption
            {
                Type = AirGeneralFilterType.Fastest,
                Title = "Fastest"
            });

            filters.SortFilterGroup.FilterOptions.Add(new FilterOption
            {
                Type = AirGeneralFilterType.DepartureTime,
                Title = "Departure Time"
            });

            filters.SortFilterGroup.FilterOptions.Add(new FilterOption
            {
                Type = AirGeneralFilterType.ArrivalTime,
                Title = "Arrival Time"
            });

            return filters;
        }

        /// <summary>
        /// An empty batch returns before anything is stored or sent, so a segment stays unknown
        /// while all its batches are empty.
        /// </summary>
        public void AddTicketOptions(Guid segmentGuid, List<TicketOption> options)
        {
            if (options.Count == 0)
                return;

            var keyExists = AvailableFlights.ContainsKey(segmentGuid);

            // The first batch's list object itself is stored, so later batches are appended to
            // that same list.
            if (!keyExists)
            {
                AvailableFlights.Add(segmentGuid, options);
                FilteredAvailableFlights.Add(segmentGuid, new List<TicketOption>());
                GroupedAirFilters.Add(segmentGuid, setupAirFilterGroups());
            }
            else
            {
                AvailableFlights[segmentGuid].AddRange(options);
            }

            // Filter options and the filtered list are rebuilt from all options so far, while the
            // message carries only this batch's count. Example: batches of 12 and then 8 send 12
            // and 8, and the segment ends up holding 20.
            addFilterOptionsForAirTicket(AvailableFlights[segmentGuid]);

            filterTicketOptions(segmentGuid, AvailableFlights[segmentGuid]);

            MessagingCenter.Send(AirResultHandler, "AirAvail_NewFlights",
                new Tuple<Guid, int>(segmentGuid, options.Count));
        }

        /// <summary>
        /// Searches every stored option, not the filtered list, and returns the first in arrival
        /// order that either has the given Key or has a fare with fareId containing a flight with
        /// flightId; returns null when nothing matches or the segment is unknown.
        /// </summary>
        public TicketOption GetTicketOptionByKeys(Guid segmentGuid, int fareId, int flightId, string key)
        {
            var keyExists = AvailableFlights.ContainsKey(segmentGuid);

            if (!keyExists)
                return null;

            var flightOptions = AvailableFlights[segmentGuid];

            foreach (var ticketOption in flightOptions)
            {
                if (ticketOption.Key == key)
                    return ticketOption;

                if (ticketOption.Fares.Where(x => x.Id == fareId)
                                .Any(fare => fare.Flights.Any(x => x.Id == flightId)))
                    return ticketOption;
            }

            return null;
        }

        public List<TicketOption> GetTicketOptions(Guid segmentGuid, int page = 0)
        {
            var keyExists = FilteredAvailableFlights.ContainsKey(segmentGuid);

            if (!keyExists)
            {
                keyExists = AvailableFlights.ContainsKey(segmentGuid);

                if (!keyExists)
                    return new List<TicketOption>();

                // The unfiltered list is registered as the filtered one, so both dictionary
                // entries point to the same list until filtering replaces it.
                FilteredAvailableFlights.Add(segmentGuid, AvailableFlights[segmentGuid]);
            }

            var flightOptions = FilteredAvailableFlights[segmentGuid];

            // Page 0 with 20 or fewer options returns the stored list itself rather than a copy.
            if (page == 0 && TicketOptionPageSize >= flightOptions.Count)
                return flightOptions;

            // Example with 45 options: page 0 gives items 0 to 19, page 1 gives 20 to 39, page 2
            // gives 40 to 44, and page 3 would start at 60, past the end, so it returns an empty
            // list.
            if (page * TicketOptionPageSize >= flightOptions.Count)
                return new List<TicketOption>();

            return flightOptions.Skip(page * TicketOptionPageSize).Take(TicketOptionPageSize).ToList();
        }

        /// <summary>
        /// Creates default groups for an unknown segment, so callers always get a non-null object.
        /// </summary>
        public GroupedAirFilters GetAirFilters(Guid segmentGuid)
        {
            var keyExists = GroupedAirFilters.ContainsKey(segmentGuid);

            if (!keyExists) GroupedAirFilters.Add(segmentGuid, setupAirFilterGroups());

            return GroupedAirFilters[segmentGuid];
        }

        public bool CanLoadMoreTicketOptions(Guid segmentGuid, int page = 0)
        {
            var keyExists = FilteredAvailableFlights.ContainsKey(segmentGuid);

            if (!keyExists)
            {
                keyExists = AvailableFlights.ContainsKey(segmentGuid);

                if (!keyExists)
                    return false;

                FilteredAvailableFlights.Add(segmentGuid, AvailableFlights[segmentGuid]);
            }

            // True while the page's first index lies inside the filtered list. Example with 45
            // options: pages 0 to 2 give true, and page 3 gives false.
            if (page * TicketOptionPageSize >= FilteredAvailableFlights[segmentGuid].Count)
                return false;

            return true;
        }

        /// <summary>
        /// Counts every received option and ignores filters; GetFilteredTicketOptionsCount gives
        /// the filtered count.
        /// </summary>
        public int GetTicketOptionsCount(Guid segmentGuid)
        {
            var keyExists = AvailableFlights.ContainsKey(segmentGuid);

            return !keyExists ? 0 : AvailableFlights[segmentGuid].Count;
        }

        public Total GetLowestTicketPrice(Guid segmentGuid)
        {
            var keyExists = AvailableFlights.ContainsKey(segmentGuid);

            // An unknown segment gets a Total with default values.
            if (!keyExists)
                return new Total();

            var lowestFareValue = AvailableFlights[segmentGuid].Min(x => x.CheapestFare.TotalIncl);

            // The currency comes from the first option in arrival order whose cheapest fare equals
            // the minimum, so a tie across currencies goes to whichever option arrived first.
            var currencyCode = AvailableFlights[segmentGuid].Find(x => x.CheapestFare.TotalIncl == lowestFareValue)
                                                            .CheapestFare.CurrencyCode;

            return new Total
            {
                CurrencyCode = currencyCode,
                TotalIncl = lowestFareValue
            };
        }

        public int GetFilteredTicketOptionsCount(Guid segmentGuid)
        {
            var keyExists = FilteredAvailableFlights.ContainsKey(segmentGuid);

            return !keyExists ? 0 : FilteredAvailableFlights[segmentGuid].Count;
        }

        /// <summary>
        /// Clears every selection and selects the Departure Time sort, but does not refilter; the
        /// filtered list keeps its old content until FilterTicketOptions runs. The segment must
        /// already have groups, or the indexer throws KeyNotFoundException.
        /// </summary>
        public void ResetAirFilters(Guid segmentGuid)
        {
            GroupedAirFilters[segmentGuid].SortFilterGroup.SelectedFilterOption = null;
            GroupedAirFilters[segmentGuid].VendorFilterGroup.SelectedFilterOptions.Clear();
            GroupedAirFilters[segmentGuid].BagsFilterGroup.SelectedFilterOptions.Clear();
            GroupedAirFilters[segmentGuid].StopsFilterGroup.SelectedFilterOptions.Clear();
            GroupedAirFilters[segmentGuid].SortFilterGroup.SelectedFilterOption = GroupedAirFilters[segmentGuid]
                                                                                 .SortFilterGroup.FilterOptions
                                                                                 .First(x => x.Type ==
                                                                                             AirGeneralFilterType
                                                                                                .DepartureTime);
            GroupedAirFilters[segmentGuid].IsFiltered = false;
        }

        public void ResetBookingTimer()
        {
            // Gives the timer a full 1200-second counter and a new deadline without starting it.
            setupBookingTimer();
        }

        public void StartBookingTimer()
        {
            // A stopped timer with time left resumes from its counter, while a missing timer or
            // one at zero gets a fresh 1200 seconds. Set-up does not reset RemainingTime, which is
            // zero on a new instance until the first tick, so a timer built but never ticked is
            // built again here.
            if (BookingTimer == null || RemainingTime == TimeSpan.Zero) setupBookingTimer();

            BookingTimer.Start();
        }

        public void StopBookingTimer()
        {
            // Stopping keeps the counter, so StartBookingTimer resumes where the countdown left
            // off.
            BookingTimer?.Stop();
        }

        public void SubscribeToBookingResponse()
        {
            // One-shot: the callback unsubscribes in its finally block, so this has to be called
            // again before each booking submission.
            MessagingCenter.Subscribe<TravelBookingResultHandler>(
                this, "Cart_BookingResponse", OnBookingResponseCallback);
        }

        /// <summary>
        /// Nothing awaits this async void method, so its exceptions are caught here; the finally
        /// block unsubscribes on every path, including the early return.
        /// </summary>
        private async void OnBookingResponseCallback(TravelBookingResultHandler _)
        {
            try
            {
                // StartNewAirSearch replaces the timer and detaches the old timer's handler, which
                // stops the countdown even though StopBookingTimer then reaches only the new,
                // unstarted timer.
                StartNewAirSearch();
                StopBookingTimer();
                var dialogService = (IDialogService) PrismApplicationBase.Current.Container.Resolve(typeof(IDialogService));
                var searchFlightService = (IAirAvailabilityService) PrismApplicationBase.Current.Container.Resolve(typeof(IAirAvailabilityService));
                var tripItineraryRepository = (ITripItineraryRepository) PrismApplicationBase.Current.Container.Resolve(typeof(ITripItineraryRepository));

                // If any service cannot be resolved, no dialog is shown, and the finally block
                // still unsubscribes.
                if (dialogService == null || searchFlightService == null || tripItineraryRepository == null)
                    return;

                // The availability connection is closed before the dialog is posted.
                await searchFlightService.Disconnect();

                // The handler stores the response on the current booking, which is a new one once
                // the submitted booking was cleared, so it is read from there.
                var parameters = new DialogParameters {{"BookingResponse", BookingManager.Current.BookingResponse}};

                // The dialog runs later on the main thread, outside this try block; a failure it
                // reports through result.Exception is logged.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    LoggingManager.Current.AddActionBreadcrumb("Booking Success Dialog");
                    var result = await dialogService.ShowDialogAsync("BookingSuccessDialog", parameters);

                    if (result.Exception != null)
                        LoggingManager.Current.SendNavigationError(result.Exception);
                });
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                MessagingCenter.Unsubscribe<TravelBookingResultHandler>(this, "Cart_BookingResponse");
            }
        }
    }
}
