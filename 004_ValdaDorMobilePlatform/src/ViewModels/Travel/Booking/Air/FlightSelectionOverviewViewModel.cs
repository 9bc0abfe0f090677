/*
 * Lists the air search options of the current booking while flight availability results arrive,
 * and lets the user open selection for one option or go on to checkout. viewSetup subscribes to
 * three MessagingCenter messages from AirAvailabilityResultHandler and sets the "searching" texts.
 * It also derives IsMultiCitySearch from BookingManager.Current.FlightType and copies the air
 * options from TicketSearchOptions into Tickets. The message handlers then update each option's
 * result count, button text and step status, and change the heading and description as results
 * arrive, finish or fail. Checkout proceeds only when every option in Tickets has a selected
 * ticket.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.Observers;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Base;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air
{
    public class FlightSelectionOverviewViewModel : BookingBaseViewModel, IPageLifecycleAware
    {
        /// <summary>
        /// Filled in viewSetup with the booking's air options; the message handlers change these
        /// same option objects in place rather than replacing the collection.
        /// </summary>
        private ObservableCollection<ITravelSearchOption> _tickets;
        private MultiCityAirTicketSearchOption _multiCitySearchOption;
        private bool _allTicketsRetrieved;
        /// <summary>
        /// Set to true by the first new-flights message and not reset in this class; when the
        /// search completes it chooses between the success texts and the no-flights texts.
        /// </summary>
        private bool _hasTickets;
        private string _headingText;
        private string _descriptionText;
        private bool _areAllTicketsAllocated;
        private bool _isMultiCitySearch;
     
        /// <summary>
        ///     Initializes a new instance of the <see cref="FlightSelectionOverviewViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="pageDialogService">The page dialog service interface.</param>
        public FlightSelectionOverviewViewModel(INavigationService navigationService, IPageDialogService pageDialogService) 
            : base(navigationService, pageDialogService)
        {
            // The view passes the segment GUID of the tapped option; a null GUID is ignored by the
            // handler.
            SelectFlightForTicketClickCommand 
                = new DelegateCommand<Guid?>(selectFlightForTicketAction);
            GoToCheckoutClickCommand = new DelegateCommand(goToCheckoutAction);
        }

        /// <inheritdoc />
        public void OnAppearing()
        {
        }

        /// <inheritdoc />
        public void OnDisappearing()
        {
        }

        /// <inheritdoc />
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private Task viewSetup()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            // These three messages drive every later update of this page: search completion, new
            // flights for a segment, and no vendors returned.
            MessagingCenter.Subscribe<AirAvailabilityResultHandler>(this, "AirAvail_Completed",
                OnAirSearchCompleted);
            
            MessagingCenter.Subscribe<AirAvailabilityResultHandler, Tuple<Guid, int>>(this, "AirAvail_NewFlights",
                OnMoreFlightsAvailable);
            
            MessagingCenter.Subscribe<AirAvailabilityResultHandler>(this, "AirAvail_NoVendorsReturned",
                OnVendorsAvailable);
            
            HeadingText = "Searching";
            DescriptionText = "Hang tight! We are searching for the best flights...";
            
            SetPageTitle("Ticket Overview");

            // Only SmartRoutes and MultiCity count as multi-city; OneWay, Return and any other
            // value leave the flag false.
            switch (BookingManager.Current.FlightType)
            {
                case FlightType.OneWay:
                    IsMultiCitySearch = false;
                    break;
                case FlightType.Return:
                    IsMultiCitySearch = false;
                    break;
                case FlightType.SmartRoutes:
                    IsMultiCitySearch = true;
                    break;
                case FlightType.MultiCity:
                    IsMultiCitySearch = true;
                    break;
                default:
                    IsMultiCitySearch = false;
                    break;
            }

            // Keeps only options of the two air types, in the order of the shared list; the new
            // collection holds references to the same option objects.
            Tickets = new ObservableCollection<ITravelSearchOption>(BookingManager.Current.TicketSearchOptions
                .Where(x => x is AirTicketSearchOption or MultiCityAirTicketSearchOption).ToList());

            // First throws when no air option exists; otherwise the result is the first option
            // when it is multi-city, and null when it is not.
            MultiCitySearchOption = Tickets.First() as MultiCityAirTicketSearchOption;
            
            ChangeContentStatus(LoadingStatus.ShowContent);
            
            
            // Setup runs synchronously and returns an already completed task.
            return Task.CompletedTask;
        }

        /// <summary>
        ///     Gets or sets the ticket.
        /// </summary>
        public ObservableCollection<ITravelSearchOption> Tickets
        {
            get => _tickets;
            set => SetProperty(ref _tickets, value);
        }

        /// <summary>
        ///     Gets or sets the ticket.
        /// </summary>
        public MultiCityAirTicketSearchOption MultiCitySearchOption
        {
            get => _multiCitySearchOption;
            set => SetProperty(ref _multiCitySearchOption, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether all fares are retrieved.
        /// </summary>
        public bool AllTicketsRetrieved
        {
            get => _allTicketsRetrieved;
            set => SetProperty(ref _allTicketsRetrieved, value);
        }

        private bool HasTickets
        {
            get => _hasTickets;
            set => SetProperty(ref _hasTickets, value);
        }

        public string HeadingText
        {
            get => _headingText;
            set => SetProperty(ref _headingText, value);
        }

        public string DescriptionText
        {
            get => _descriptionText;
            set => SetProperty(ref _descriptionText, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether all tickets are allocated.
        /// </summary>
        public bool AreAllTicketsAllocated
        {
            get => _areAllTicketsAllocated;
            set => SetProperty(ref _areAllTicketsAllocated, value);
        }

        public bool IsMultiCitySearch
        {
            get => _isMultiCitySearch;
            set => SetProperty(ref _isMultiCitySearch, value);
        }

        public DelegateCommand<Guid?> SelectFlightForTicketClickCommand { get; }
        public DelegateCommand GoToCheckoutClickCommand { get; }

        private async void selectFlightForTicketAction(Guid? sectorGuid)
        {
            if (sectorGuid == null) return;
            
            // First throws if no option has the given segment GUID.
            var airTicketSearchOption = 
                Tickets?.First(x => x?.SegmentGuid == sectorGuid.Value);

            // An option that has no search results yet is not opened; for example, a
            // TotalSearchResults of 0 returns here.
            if (airTicketSearchOption?.TotalSearchResults == 0)
            {
                return;
            }

            var navigationParams = new NavigationParameters
            {
                { "SelectedTicketSearchOption", airTicketSearchOption }
            };
            
            LoggingManager.Current.AddActionBreadcrumb("Ticket Option Selection");
            
            await NavigationHandler.NavigateToPageAsync(NavigationService, NavigationConstants.TicketOptionSelectionPage,
                    navigationParams);
        }

        private async void goToCheckoutAction()
        {
            // Recomputes AreAllTicketsAllocated when the user taps, from the current selections in
            // Tickets.
            updateAllTicketsSelected();
            
            if(!AreAllTicketsAllocated) return;

            LoggingManager.Current.AddActionBreadcrumb("Checkout Travel");

            await NavigationHandler.NavigateToPageAsync(NavigationService, "CheckoutTravelPage", 3);
        }

        private void updateAllTicketsSelected()
        {
            // An option counts as allocated only if it is one of the two air types and has a
            // SelectedTicket. An empty collection gives true, because All is true when there are
            // no items; a null Tickets gives false.
            AreAllTicketsAllocated =
                Tickets?
                    .All
                    (x => x is MultiCityAirTicketSearchOption multiCityAirTicketSearchOption
                        ? multiCityAirTicketSearchOption.SelectedTicket != null
                        : x is AirTicketSearchOption airTicketSearchOption
                          && airTicketSearchOption.SelectedTicket != null) 
                ?? false;
        }
        
        #region Message Center Handlers
        
        private void OnAirSearchCompleted(AirAvailabilityResultHandler handler) 
        {
            try
            {
                // Set first, so it stays true even if a later step throws; any exception in this
                // handler is caught and ignored.
                AllTicketsRetrieved = true;

                if (Tickets != null)
                {
                    foreach (var ticket in Tickets)
                    {
                        // Options that have no results by completion are marked as errors; all the
                        // others are flagged as search complete.
                        if (ticket.TotalSearchResults == 0)
                        {
                            ticket.UpdateTicketStepStatus(CartStepStatusType.Error);
                        }
                        else
                        {
                            ticket.IsSearchComplete = true;
                        }
                    }
                }

                // Show success message
                if (HasTickets)
                {
                    // HasTickets is true only after at least one new-flights message; otherwise
                    // the no-flights texts below are shown.
                    HeadingText = "Pick a Flight";
                    DescriptionText = "Pick a flight from one of the many available";
                    return;
                }

                // Show warning message
                HeadingText = "No Flights Found";
                DescriptionText = "Please refine your search and try again";

            }
            catch (Exception)
            {
            }
        }
        
        private void OnMoreFlightsAvailable(AirAvailabilityResultHandler handler, Tuple<Guid, int> newOptions)
        {
            // The tuple argument is not read; each message refreshes every option from
            // BookingManager by its segment GUID.
            HasTickets = true;

            if (Tickets != null)
            {
                foreach (var ticket in Tickets)
                {
                    var ticketOptionsCount
                        = BookingManager.Current.GetTicketOptionsCount(ticket.SegmentGuid);

                    // The lowest price for the segment, shown in the button text below.
                    Total ticketPrice = BookingManager.Current.GetLowestTicketPrice(ticket.SegmentGuid);

                    ticket.TotalSearchResults = ticketOptionsCount;

                    if (ticketOptionsCount > 0)
                    {
                        // For example, 3 results with currency code EUR and TotalIncl 120 give "3
                        // flights from EUR 120"; a count of exactly 1 drops the "s".
                        ticket.SelectButtonText = $"{ticket.TotalSearchResults} flight" +
                                                  (ticket.TotalSearchResults != 1 ? "s" : "") +
                                                  $" from {ticketPrice.CurrencyCode} {ticketPrice.TotalIncl}";

                        // Opens the option's step so it can be selected while the search
                        // continues; options still at zero keep their previous status and text.
                        ticket.UpdateTicketStepStatus(CartStepStatusType.Open);

                        HeadingText = "Still Searching...";
                        DescriptionText = "Start selecting a flight. More options will be available soon...";
                    }
                }
            }
        }
        
        private void OnVendorsAvailable(AirAvailabilityResultHandler handler)
        {
            // With no vendors returned no results will follow, so every option is marked as an
            // error, whatever counts it received earlier.
            AllTicketsRetrieved = true;

            if(Tickets != null)
            {
                foreach (var ticket in Tickets)
                {
                    ticket.UpdateTicketStepStatus(CartStepStatusType.Error);
                }
            }

            HeadingText = "No Flights Found";
            DescriptionText = "Please refine your search and try again";
        }
        
        #endregion
    }
}
